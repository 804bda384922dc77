// The illustration popups ("PopUp/<name>"): minicut, illustration share (Twitter) and album illustration (replay).
using UnityEngine;

namespace Host
{
    public class IllustPopups : IBuilders
    {
        public void Register()
        {
            PopupBuilders.Register<minicutpopup>("minicutpopup", p => p.illust = PopupBuilders.Illust(p.gameObject));
            // Shown at a story's end, where the story leaves when the last layer closes (leaving it open, dontClose): on
            // the scene layer it goes with the story.
            PopupBuilders.Register<IllustSharePopUp>("illustsharepopup", p =>
            {
                p.illust = PopupBuilders.Illust(p.gameObject);
                p.btns = Ui.Obj("btns", p.gameObject);
                p.twitBtn = Ui.Button(p.btns, "twitBtn", p, "twitBtnClick").gameObject;
                p.shareRewardLabel = Ui.Label(p.twitBtn, "shareRewardLabel");
                PopupBuilders.End(p, "closeBtn", p.btns);
            }, "scene");
            // Its read button starts a story while it is open: on the scene layer it goes with the album scene.
            PopupBuilders.Register<albumillustpopup>("albumillustpopup", p =>
            {
                p.illust = PopupBuilders.Illust(p.gameObject);
                p.btns = Ui.Obj("btns", p.gameObject);
                p.readBtn = Ui.Button(p.btns, "readBtn", p, "readBtnClick").gameObject;
                PopupBuilders.End(p, "closeBtn", p.btns);
            }, "scene");
        }
    }
}
