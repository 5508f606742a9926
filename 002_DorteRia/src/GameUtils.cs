using System.Collections.Generic;
using UnityEngine;

/// <summary>Small helpers shared by gameplay and the popups.</summary>
public static class GameUtils
{
    /// <summary>Distance between two neighbouring cells of the bubble board.</summary>
    public const float CellPitch = 0.52f;
    public const float RowPitch = 0.45f;
    const float FirstCellX = -2.86f;

    /// <summary>The local position of cell (x, y) on the bubble board: row 0 at the top,
    /// 12 cells on even rows, 11 on odd rows, which are shifted right by half a cell.</summary>
    public static Vector3 GetPosXY(int x, int y)
    {
        float posX = FirstCellX + CellPitch * x + (y % 2 == 1 ? CellPitch / 2 : 0f);
        return new Vector3(posX, -RowPitch * y, 0f);
    }

    public static string[] Convert_Str_Comma(string str)
    {
        return str.Split(',');
    }

    /// <summary>The pot clauses of a pot_count such as "[3,20][5,10]": each comes back as "[3,20",
    /// its pot after the bracket and its count after the comma. None when pot_count has no brackets.</summary>
    public static string[] Convert_Str_ClearCondition(string str)
    {
        List<string> clauses = new List<string>();
        if (str.IndexOf('[') < 0)
            return clauses.ToArray();
        foreach (string part in str.Split(']'))
        {
            string clause = part.Trim().TrimStart(',');
            if (clause.StartsWith("["))
                clauses.Add(clause);
        }
        return clauses.ToArray();
    }

    /// <summary>"1234567" becomes "1,234,567".</summary>
    public static string InsertComma(string number)
    {
        long value;
        if (!long.TryParse(number, out value))
            return number;
        return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }
}
