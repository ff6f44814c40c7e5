/*
 * Each frame, counts the lines in each input field, shows the count next to it and colours the
 * backgrounds by how the counts compare with field 1. It expects at least ten fields, displays and
 * backgrounds, all in matching order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class LineCounter : MonoBehaviour
{
    public InputField[] Fields;
    public Text[] Displays;
    public Image[] Backgrounds;

    private ColorBlock _normalColorBlock;

    public Color NormalColor;
    public Color BadColor;
    public Color GoodColor;

    /// <summary>
    /// One count per entry of Fields, in the same order, refilled every frame.
    /// </summary>
    private int[] _count;

	void Start ()
	{
	    // Only warns; Update still indexes Displays with every index of Fields.
	    if (Fields.Length != Displays.Length)
	    {
	        Debug.LogWarning("Line counter doesn't have all references! Mismatch!");
	    }

        _count = new int[Fields.Length];

	}

    void Update()
    {
        for (var i = 0; i < Fields.Length; i++)
        {
            var lines = CountStringLines.CountLines(Fields[i].text);
            _count[i] = lines;
            Displays[i].text = lines.ToString();
        }

        int[] which;
        // Called for the background colouring; the result and the list of failing fields are not
        // used here.
        LineCountIsCorrect(out which);
        
    }

    /// <summary>
    /// Fields 0 and 1 must have equal counts. Fields 2 to 5 pass with the same count as field 1 or
    /// with exactly one line. Fields 6 to 9 must match field 1 exactly. For example, if field 1 has
    /// 4 lines, field 3 with 1 line passes but field 7 with 1 line fails.
    /// </summary>
    private bool LineCountIsCorrect(out int[] whichFields)
    {
        var isCorrect = true;
        var errorLines = new List<int>();

        if (_count[0] == _count[1])
        {
            Backgrounds[0].color = GoodColor;
            Backgrounds[1].color = GoodColor;
        }
        else
        {
            isCorrect = false;
            errorLines.Add(0);
            Backgrounds[0].color = BadColor;
            Backgrounds[1].color = BadColor;
        }
        
        var localIsGood = true;

        for (var i = 2; i < 6; i++)
        {
            if (_count[i] != _count[1] && _count[i] != 1)
            {
                Backgrounds[i].color = BadColor;
                localIsGood = false;
                errorLines.Add(i);
            }
            else
            {
                Backgrounds[i].color = GoodColor;
            }
        }

        for (var i = 6; i < 10; i++)
        {
            if (_count[i] != _count[1])
            {
                Backgrounds[i].color = BadColor;
                localIsGood = false;
                errorLines.Add(i);
            }
            else
            {
                Backgrounds[i].color = GoodColor;
            }
        }

        if (!localIsGood)
        {
            isCorrect = false;
        }

        whichFields = errorLines.ToArray();

        return isCorrect;
    }


}
