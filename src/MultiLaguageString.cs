/*
 * Holds the game's user-facing texts as mutable static strings. They start in English and switch
 * to another language when InitMultiLangaugeString is called with a matching code. Callers read
 * the fields after that call, and several fields are composite format strings filled in with
 * string.Format. The language codes match those in MultiLanguageTool, including paired aliases
 * such as GER/DE.
 */
using UnityEngine;

public class MultiLaguageString{
    /// <summary>
    /// Each language branch reassigns every field. A field left out of a new branch would keep
    /// whatever text an earlier call set.
    /// </summary>
    public static string tip_lack_of_diamonds = "Not enough diamonds";

    /// <summary>
    /// The \n splits the message onto two lines.
    /// </summary>
    public static string tip_no_video = "No useful video\nplease try again later";

    /// <summary>
    /// {0:D} is an integer format, so the argument must be an integral type. For example, 30 gives
    /// "Get 30 diamonds!", while a float argument makes string.Format throw.
    /// </summary>
    public static string tip_add_diamonds = "Get {0:D} diamonds!";

    public static string tip_add_ball = "Get an initial ball!";

    /// <summary>
    /// {0:F2} prints two decimals, so 87.5 becomes "Defeated 87.50% of gamers!".
    /// </summary>
    public static string medal_tip = "Defeated {0:F2}% of gamers!";

    public static string best = "BEST";

    public static string no_thanks = "NO THANKS";

    public static string pay_tip_add_ball = "Get an initial ball";

    /// <summary>
    /// {0:D1} prints an integer with at least one digit, so 20 gives "Acceleration 20%".
    /// </summary>
    public static string pay_tip_acc_speed = "Acceleration {0:D1}%";

    public static string pay_tip_new_effect = "Get a new effect";


    /// <summary>
    /// Overwrites all ten fields for a recognised code. The match is exact and case-sensitive, so
    /// "zh" or "de-DE" fall through to default.
    /// </summary>
    public static void InitMultiLangaugeString(string language)
    {
        switch (language)
        {
            // Each branch sets the fields in the same order as their declarations, which makes a
            // missing one easy to spot.
            case "ZH":
                tip_lack_of_diamonds = "沒有足夠的鑽石";

                tip_no_video = "網絡問題，請再次嘗試";

                tip_add_diamonds = "獲得{0:D}顆鑽石!";

                tip_add_ball = "增加一顆初始球";

                medal_tip = "恭喜你擊敗{0:F2}%的玩家！";

                best = "BEST";

                no_thanks = "不，謝謝";

                pay_tip_add_ball = "增加一顆初始球";

                pay_tip_acc_speed = "速度提升{0:D1}%";

                pay_tip_new_effect = "獲得新的特效";
                break;

            case "ES":
                tip_lack_of_diamonds = "Diamantes insuficientes";

                tip_no_video = "Ningún vídeo útil\ninténtalo de nuevo más tarde";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Obtener una bola inicial";

                // Some translations embed \n where the longer text needs a line break.
                medal_tip = "¡{0:F2}% \nde jugadores derrotados!";

                best = "BEST";

                no_thanks = "NO, GRACIAS";

                pay_tip_add_ball = "Obtener una bola inicial";

                pay_tip_acc_speed = "Aceleración {0:D1}%";

                pay_tip_new_effect = "Obtener un nuevo efecto";
                break;

            case "FR":
                tip_lack_of_diamonds = "Pas assez de diamants";

                tip_no_video = "Aucune vidéo utile\nveuillez réessayer plus tard";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Obtenir une première balle";

                medal_tip = "Battu {0:F2}% des joueurs\u00A0!";

                best = "BEST";

                no_thanks = "NON, MERCI";

                pay_tip_add_ball = "Obtenir une première balle";

                pay_tip_acc_speed = "Accélération {0:D1}%";

                pay_tip_new_effect = "Obtenir un nouvel effet";
                break;

            // Two labels share one branch, so either code selects the same texts.
            case "GER":
            case "DE":
                tip_lack_of_diamonds = "Nicht genügend Diamanten";

                tip_no_video = "Kein brauchbares Video\nBitte später erneut versuchen";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Eine zusätzliche Anfangskugel";

                medal_tip = "Besser als {0:F2}% der Spieler!";

                best = "BEST";

                no_thanks = "NEIN DANKE";

                pay_tip_add_ball = "Eine zusätzliche Anfangskugel";

                pay_tip_acc_speed = "Beschleunigung {0:D1}%";

                pay_tip_new_effect = "Neuen Effekt erhalten";
                break;

            case "JP":
            case "JA":
                tip_lack_of_diamonds = "ダイヤモンドが足りません";

                tip_no_video = "お役立ちビデオなし\n後で再度お試しください";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "最初のボールを入手";

                medal_tip = "全プレイヤーの{0:F2}%\nを上回っています！";

                best = "BEST";

                no_thanks = "トライしない";

                pay_tip_add_ball = "最初のボールを入手";

                pay_tip_acc_speed = "高速化 {0:D1}%";

                pay_tip_new_effect = "新エフェクトを入手";
                break;

            case "KR":
            case "KO":
                tip_lack_of_diamonds = "다이아몬드가 부족합니다";

                tip_no_video = "동영상이 없습니다\n나중에 다시 시도하세요";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "이니셜 볼 받기";

                medal_tip = "{0:F2}%의 \n플레이어를 이겼습니다!";

                best = "BEST";

                no_thanks = "아니요";

                pay_tip_add_ball = "이니셜 볼 받기";

                pay_tip_acc_speed = "가속 {0:D1}%";

                pay_tip_new_effect = "새로운 효과 받기";
                break;

            case "ITA":
            case "IT":
                tip_lack_of_diamonds = "Non abbastanza diamanti";

                tip_no_video = "Nessun video utile \nriprova più tardi";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Ottieni una palla iniziale";

                medal_tip = "Sconfitto {0:F2}% giocatori!!";

                best = "BEST";

                no_thanks = "NO, GRAZIE";

                pay_tip_add_ball = "Ottieni una palla iniziale";

                pay_tip_acc_speed = "Accelerazione {0:D1}%";

                pay_tip_new_effect = "Ottieni un nuovo effetto";
                break;

            case "PT":
                tip_lack_of_diamonds = "Não tem diamantes suficientes";

                tip_no_video = "Não existe vídeo útil\ntente novamente mais tarde";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Obter uma bola inicial";

                medal_tip = "Derrotou {0:F2}% \ndos jogadores!";

                best = "BEST";

                no_thanks = "NÃO, OBRIGADO";

                pay_tip_add_ball = "Obter uma bola inicial";

                pay_tip_acc_speed = "Aceleração {0:D1}%";

                pay_tip_new_effect = "Obter um novo efeito";
                break;

            case "RUS":
            case "RU":
                tip_lack_of_diamonds = "Недостаточно бриллиантов";

                tip_no_video = "Нет подходящих видео\nпопробуйте позднее";

                tip_add_diamonds = "Get {0:D} diamonds!";

                tip_add_ball = "Получить начальный мяч";

                medal_tip = "Побеждено {0:F2}% игроков!";

                best = "BEST";

                no_thanks = "НЕ НУЖНО";

                pay_tip_add_ball = "Получить начальный мяч";

                pay_tip_acc_speed = "Ускорение {0:D1}%";

                pay_tip_new_effect = "Получить новый эффект";
                break;

            // Unknown codes change nothing. The fields keep their current values, which are the
            // English defaults only if no earlier call matched.
            default:
                break;
        }
    }
}
