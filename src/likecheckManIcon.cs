using UnityEngine;

/// <summary>
/// Shows one character's affection entry: picture, name, either a percent or a value/total text, a
/// tag that changes at full affection, and an arrow set picked from three bands.
/// </summary>
public class likecheckManIcon : MonoBehaviour {
    [SerializeField]
    public UISprite tag;
    [SerializeField]
    public UISprite picture;
    [SerializeField]
    public UILabel name;
    [SerializeField]
    public UILabel percent;
    [SerializeField]
    public UISprite arrow;
    [SerializeField]
    public UISprite arrowMark;

    public enum ArrowType
    {
        Question, Knowledge, Love
    }

    /// <summary>
    /// The tag shows its happy sprite only at exactly 100; the bands are 0 to 20, 21 to 80, and 81
    /// and up.
    /// </summary>
    public void setLikecheckManIcon(string imgName, string name, int percent)
    {
        bool maxLike = percent == 100 ? true : false;
        tag.spriteName = maxLike ? "p08_c_happy" : "p08_c_happy_x";

        picture.spriteName = imgName;
        this.name.text = name;
        this.percent.text = percent.ToString() + "%";

        ArrowType type;
        // With these thresholds, 20 gives Question, 21 gives Knowledge and 81 gives Love.
        if (percent < 21)
        {
            type = ArrowType.Question;
        }
        else if (percent < 81)
        {
            type = ArrowType.Knowledge;
        }
        else
        {
            type = ArrowType.Love;
        }
        setArrow(type);
    }

    public void setLikecheckManIcon(string imgName, string name, int value, int total)
    {
        // The percent is truncated, so 7 of 9 gives 77.7 and then 77, which falls in the Knowledge
        // band.
        int per = (int)(value / (float)total * 100f);

        // Full affection here means value is at least total, so values above total also count.
        bool maxLike = value / (float)total >= 1f ? true : false;
        tag.spriteName = maxLike ? "p08_c_happy" : "p08_c_happy_x";

        picture.spriteName = imgName;
        this.name.text = name;
        // This overload shows the raw value/total, such as "7/9", instead of a percent.
        percent.text = value.ToString() + "/" + total.ToString();

        ArrowType type;
        if (per < 21)
        {
            type = ArrowType.Question;
        }
        else if (per < 81)
        {
            type = ArrowType.Knowledge;
        }
        else
        {
            type = ArrowType.Love;
        }

        setArrow(type);
    }

    /// <summary>
    /// Each band sets a matching pair of arrow and mark sprites.
    /// </summary>
    private void setArrow(ArrowType type)
    {
        switch (type)
        {
            case ArrowType.Question:
                arrow.spriteName = "p08_img_box2_2";
                arrowMark.spriteName = "p08_img_box2_1";
                break;
            case ArrowType.Knowledge:
                arrow.spriteName = "p08_img_box3_2";
                arrowMark.spriteName = "p08_img_box3_1";
                break;
            case ArrowType.Love:
                arrow.spriteName = "p08_img_box1_2";
                arrowMark.spriteName = "p08_img_box1_1";
                break;
        }
    }

}
