/*
 * Holds the scene references the dialogue code drives: background, labels, skip button,
 * characters, heart effect, camera shake, illustration popup, dialogue panel, mini popup and
 * particles.
 */
using UnityEngine;

public class StoryObj : MonoBehaviour
{
    public UI2DSprite bg;
    public UILabel namelabel;
    public UILabel mentlabel;
    public GameObject skipBtn;

    public CharacterObj character;

    public GameObject heartup;
    public UILabel heartLabel;

    public CameraShake ShakeCamera;

    // 일러스트, 미니컷
    public Illust illust;

    public GameObject dialogueObj;

    public miniPopUp minipopup;

    public mParticle rain1;
    public mParticle rain2;
    public mParticle fallingStar;

    public CharacterPool characterPool;
}
