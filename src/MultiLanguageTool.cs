/*
 * Turns a language code into the path of the daily-task config and of the sprite set for that
 * language. Both methods use the same codes and aliases as MultiLaguageString. Unlike it, they
 * fall back to the English path for any unrecognised code, so they never return an empty string.
 */
using UnityEngine;

public class MultiLanguageTool{

    /// <summary>
    /// Returns a path with no file extension. For example, "JA" and "JP" both give
    /// "config/daily_task_jp".
    /// </summary>
    public static string GetDailyTaskConfigFilePath(string language)
    {
        string configPath = string.Empty;

        switch (language)
        {
            case "ZH":
                configPath = "config/daily_task_zh";
                break;

            case "ES":
                configPath = "config/daily_task_es";
                break;

            case "FR":
                configPath = "config/daily_task_fr";
                break;

            case "GER":
            case "DE":
                configPath = "config/daily_task_ger";
                break;

            case "JP":
            case "JA":
                configPath = "config/daily_task_jp";
                break;

            case "KR":
            case "KO":
                configPath = "config/daily_task_kr";
                break;

            case "ITA":
            case "IT":
                configPath = "config/daily_task_ita";
                break;

            case "PT":
                configPath = "config/daily_task_pt";
                break;

            case "RUS":
            case "RU":
                configPath = "config/daily_task_rus";
                break;

            // Unknown codes, mis-cased codes such as "en" or "zh", and null all land here and get
            // the English file.
            default:
                configPath = "config/daily_task_en";
                break;
        }

        return configPath;
    }

    /// <summary>
    /// Uses the same mapping as the config path, so "IT" and "ITA" both give "sprite/sprite-ita".
    /// </summary>
    public static string GetGameSpritePath(string language)
    {
        string spritePath = string.Empty;

        switch (language)
        {
            case "ZH":
                spritePath = "sprite/sprite-zh";
                break;

            case "ES":
                spritePath = "sprite/sprite-es";
                break;

            case "FR":
                spritePath = "sprite/sprite-fr";
                break;

            case "GER":
            case "DE":
                spritePath = "sprite/sprite-ger";
                break;

            case "JP":
            case "JA":
                spritePath = "sprite/sprite-jp";
                break;

            case "KR":
            case "KO":
                spritePath = "sprite/sprite-kr";
                break;

            case "ITA":
            case "IT":
                spritePath = "sprite/sprite-ita";
                break;

            case "PT":
                spritePath = "sprite/sprite-pt";
                break;

            case "RUS":
            case "RU":
                spritePath = "sprite/sprite-rus";
                break;

            // Falls back to the English sprite set, so the caller always gets a non-empty path.
            default:
                spritePath = "sprite/sprite-en";
                break;
        }

        return spritePath;
    }
}
