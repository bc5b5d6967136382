/*
 * Builds a bar of unit images from a list of group sizes, with one copy of the prefab image per
 * unit and each group in its own colour, and lays the units out centred on a new parent object,
 * either in a row or in a column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegletCreator : MonoBehaviour
{
    #region Stored references

    [SerializeField] private Image _regletImage;

    #endregion

    #region Private fields

    private readonly Color32[] REGLET_COLORS = new Color32[]
        {
            new Color32(255, 255, 255, 255),
            new Color32(255, 255, 255, 255),
            new Color32(240, 83, 72, 255),
            new Color32(139, 198, 62, 255),
            new Color32(195, 131, 184, 255),
            new Color32(228, 195, 65, 255),
            new Color32(90, 154, 81, 255),
            new Color32(108, 109, 112, 255),
            new Color32(166, 117, 81, 255),
            new Color32(104, 147, 205, 255),
            new Color32(248, 157, 72, 255)
        };

    /// <summary>
    /// Counts calls over the component's life, so each generated parent gets a distinct name:
    /// Reglet_1, Reglet_2 and so on.
    /// </summary>
    private int _createdReglets;

    #endregion

    public GameObject Create(int[] composition, bool isHorizontal = true)
    {
        return Generate(composition, isHorizontal);
    }

    /// <summary>
    /// Generates a finalReglet composed by other smaller reglets to be the same size as the number
    /// </summary>
    /// <param name="composition"></param>
    /// <returns></returns>
    GameObject Generate(int[] composition, bool isHorizontal = true)
    {
        _createdReglets++;
        // The parent is created at the scene root with no parent of its own; callers place it.
        GameObject finalReglet = new GameObject("Reglet_" + _createdReglets);
        int n = 0;
        for (int i = 0; i < composition.Length; i++)
        {
            n += composition[i];
        }

        int createdReglets = 0;
        List<Image> reglets = new List<Image>();
        //Colors
        List<Color32> colorsUsed = new List<Color32>();
        // Colours repeat once every distinct colour of the 11 entries is used. The first
        // two entries are equal, so only 10 distinct colours exist.
        Color32 usedColor = REGLET_COLORS[Random.Range(0, REGLET_COLORS.Length)];
        for (int i = 0; i < composition.Length; i++)
        {
            usedColor = REGLET_COLORS[Random.Range(0, REGLET_COLORS.Length)];
            if (System.Array.TrueForAll(REGLET_COLORS, c => colorsUsed.Contains(c)))
            {
                colorsUsed.Clear();
            }
            // The loop redraws until it finds an unused colour; one always exists, because the
            // list was just cleared if every colour had been used.
            while (colorsUsed.Contains(usedColor))
            {
                usedColor = REGLET_COLORS[Random.Range(0, REGLET_COLORS.Length)];
            }
            colorsUsed.Add(usedColor);
            // A group of size 0 still uses up a colour but adds no image; composition {2, 3} gives
            // 5 images, 2 in one colour and 3 in another.
            for (int j = 0; j < composition[i]; j++)
            {
                Image createdReglet = Instantiate(_regletImage, finalReglet.transform);
                reglets.Add(createdReglet);
                // createdReglets counts images across all groups, so it indexes the image just
                // added.
                reglets[createdReglets].color = usedColor;

                createdReglets++;
            }
        }
        PositionateReglets(finalReglet, reglets, isHorizontal);

        return finalReglet;
    }

    //Sizes the parent and counts the size needed to position each reglet
    void PositionateReglets(GameObject parent, List<Image> composingReglets, bool isHorizontal)
    {
        // These offsets centre the units on the parent's origin using the prefab's width: with
        // width 50, three units sit at -50, 0 and 50, and four sit at -75, -25, 25 and 75.
        int mitad = composingReglets.Count / 2;
        float ajusteX = (composingReglets.Count % 2) != 0 ? 0 : -_regletImage.rectTransform.sizeDelta.x / 2;
        float posX = -(_regletImage.rectTransform.sizeDelta.x * mitad + ajusteX);
        // A new GameObject has a plain Transform, so the RectTransform is added here.
        RectTransform rect = parent.GetComponent<RectTransform>() == null
            ? parent.AddComponent<RectTransform>()
            : parent.GetComponent<RectTransform>();
        Vector3 size = rect.sizeDelta;
        if (isHorizontal)
        {
            size.x = composingReglets.Count * _regletImage.rectTransform.sizeDelta.x;
            size.y = _regletImage.rectTransform.sizeDelta.y;
        }
        else
        {
            size.y = composingReglets.Count * _regletImage.rectTransform.sizeDelta.y;
            size.x = _regletImage.rectTransform.sizeDelta.x;
        }

        rect.sizeDelta = size;

        for (int i = 0; i < composingReglets.Count; i++)
        {
            Vector3 position = composingReglets[i].rectTransform.anchoredPosition3D;
            if (isHorizontal)
            {
                position.x = posX;
                position.y = 0;
            }
            else
            {
                // Vertical mode sets only y, keeping the x from the prefab, and still steps by the
                // prefab's width.
                position.y = posX;
            }

            composingReglets[i].rectTransform.anchoredPosition3D = position;
            posX += _regletImage.rectTransform.sizeDelta.x;
        }
    }
}
