/*
 * Reuses instances of the reference prefab, each expected to carry a Node. The live nodes occupy
 * elements[0..index], and capacity counts every instance made so far. Create reuses the slot just
 * past the live range, instantiating only when none is spare. Destroy(int) swaps the freed node to
 * the end of the live range. Start must run before Create, because it sets index to -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour 
{
	protected Parameters parameters;

	[Header("References")]
	[SerializeField] protected GameObject reference;

	protected List<Node> elements = new List<Node>();

	/// <summary>
	/// Because count is reset to zero while index only drops once per created node, the two can
	/// drift apart.
	/// </summary>
	protected struct Parameters
	{
		public int count;

		public int index;

		public int capacity;
	}

	public void Clear ()
	{
		foreach (Node element in elements)
		{
			if (element.states.create)
			{
				// The node's pool flag is cleared only for this call and restored afterwards.
				element.states.pool = false;
				element.Destroy (true);
				element.states.pool = true;
				parameters.index--;
			}
		}
		parameters.count = 0;
	}

	public int Count ()
	{
		return parameters.count;
	}

	public Node Create ()
	{
		parameters.index++;
		parameters.count++;

		// With capacity 2 and index now 2, a third instance is made and added at slot 2.
		if (parameters.index >= parameters.capacity)
		{
			CreateElement ();
		}
		return Element ().Create (true);
	}

	public void CreateElement ()
	{
		GameObject real = Instantiate (reference) as GameObject;
		Node node = real.GetComponent <Node> ();
		elements.Add (node);
		node.index = parameters.capacity;
		node.states.pool = true;
		node.pool = this;
		parameters.capacity++;
	}

	public void Destroy (int index)
	{
		if (parameters.index >= 0)
		{
			// Example: with index 2, Destroy(0) moves the last live node to slot 0, fixes both
			// nodes' stored indices, and leaves the freed node at slot 2, just past the new index
			// 1.
			Swap (index, parameters.index);
			Element (index).index = index;
			Element (parameters.index).index = parameters.index;
			parameters.count--;
			parameters.index--;
		}
	}

	public void DestroyElement ()
	{

	}

	public Node Element (int index)
	{
		return elements[index];
	}

	public Node Element ()
	{
		return Element (parameters.index);
	}

	public List <Node> GetElements ()
	{
		return elements;
	}

	public void Start ()
	{
		parameters.count = 0;
		parameters.index = -1;
		parameters.capacity = 0;
	}

	protected void Swap (int index1, int index2)
	{
		Node element = elements[index1];
		elements[index1] = elements[index2];
		elements[index2] = element;
	} 
}
