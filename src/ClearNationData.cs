/*
 * Holds one nation's clear result and converts it to and from a colon-separated
 * "time:grade:#RRGGBB" string; the parsing constructor also accepts shorter strings and fills the
 * missing parts with defaults.
 */
using System;
using UnityEngine;




// 国をクリアした状態のデータ
[System.Serializable]
public class ClearNationData
{
    public string nation;   // 国の名前

    public double time;     // クリアタイム

    public int grade;             // ランク

    public Color paletteColor;    // カラーパレット

    public ClearNationData(string nation, string data)
    {
        this.nation = nation;

        // For example, "12.5:3:#FF0000" gives three fields, while text without a colon gives one.
        string[] fields = data.Split(new[] { ':' });

        if (fields.Length < 3)
        {
            // コンティニュクリア以前に作られたものは-1を入れとけばいいのかな？？
            if (fields.Length < 2)
            {
                // With fewer than two fields, a time of -1 and a grade of 0 stand in for the
                // missing values.
                time = -1;
                grade = 0;

                paletteColor = Color.green;
            }
            else
            {
                time = Convert.ToDouble(fields[0]);
                grade = Convert.ToInt32(fields[1]);

                paletteColor = Color.green;
            }
        }
        else
        {
            time = Convert.ToDouble(fields[0]);
            grade = Convert.ToInt32(fields[1]);

            string htmlColor = fields[2];

            ColorUtility.TryParseHtmlString(htmlColor, out paletteColor);
        }
    }

    public ClearNationData(string nation, double time, Color paletteColor)
    {
        this.nation = nation;

        this.time = time;
        grade = 0;

        this.paletteColor = paletteColor;
    }

    public string ToDataString()
    {
        string htmlColor = ColorUtility.ToHtmlStringRGB(paletteColor);

        // The "#" is written here so the third field parses back in the constructor.
        return String.Format("{0}:{1}:#{2}", time, grade, htmlColor);
    }
}
