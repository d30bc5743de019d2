using UnityEngine;
using UnityEngine.UI;

// The tip panel: shows UIManager's tip while it is up.
public class TipUI : MonoBehaviour
{
    public Text tipLabel;

    void OnEnable()
    {
        Update();
    }

    void Update()
    {
        if (tipLabel && UIManager.Instance) tipLabel.text = UIManager.Instance.tipString;
    }
}
