/*
 * Redeems a coupon code typed by the player through three chained server posts: an availability
 * check, a use request and a confirmation. Gold, and possibly a look item, is granted only after
 * the confirmation returns meta code 200. okBtnClicked normalizes the code with CodeCheck and
 * starts CouponCheck. On its success result code, each step starts the next coroutine, and each
 * other result code it lists opens a message pop-up and ends the chain. The three coroutines share
 * one success flag that their finally blocks read to decide whether to post the same step again,
 * and each posts the same form body built from the code and the stored member ID.
 */
using UnityEngine;
using System.Collections;
using System.Text;
public class CouponPopUp : mLayer {
    /// <summary>
    /// Shared by all three request coroutines. Each one's finally block starts a retry while this
    /// is false, so it must be set on every path that should stop retrying. Each request clears it
    /// after its first wait, once the step that started it has finished.
    /// </summary>
    private bool mIsSuccess;
    /// <summary>
    /// The chain starts only when the device reports some network reachability and a member ID is
    /// stored. An empty member ID shows the same communication-failure toast that a failed response
    /// would. The log and the button sound run on every branch.
    /// </summary>
    public void okBtnClicked(string input) {
        if (Application.internetReachability != NetworkReachability.NotReachable) {   
            if (Singleton<DataTable>.Instance.CouponID.data == string.Empty) {
                Singleton<MasterPopUpManager>.Instance.openToastpopup("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");    
            } else {
                // The normalized code, not the raw input, is what the server receives and what
                // getReward later checks for length 14.
                StartCoroutine(CouponCheck(CodeCheck(input)));
            }
        } else {
            Singleton<MasterPopUpManager>.Instance.openToastpopup("네트워크 환경이 원활하지 않습니다.");
        }
        Debug.Log("input: " + input);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    /// <summary>
    /// Normalizes a code to the dashed 4-4-4 form. All dashes are removed, and if exactly 12
    /// characters remain they are regrouped with dashes, so "AAAABBBBCCCC" and "AAAA-BBBBCCCC" both
    /// become "AAAA-BBBB-CCCC". Any other length returns the original input unchanged, dashes and
    /// all, so "AB-CD" stays "AB-CD" rather than "ABCD".
    /// </summary>
    public string CodeCheck(string code) {
        string checkCode = string.Empty;
        if (code.Contains("-")) {
            string[] strs = code.Split('-');
            StringBuilder strBuilder = new StringBuilder(string.Empty);
            for (int i = 0; i < strs.Length; i++) {
                strBuilder.Append(strs[i]);
            }
            checkCode = strBuilder.ToString();
        } else {
            checkCode = code;        
        }

        // Only a 12-character remainder becomes a 14-character code, and getReward pays out only
        // on that length.
        if (checkCode.Length == 12) {
            string[] strs = new string[3];
            strs[0] = checkCode.Substring(0, 4);
            strs[1] = checkCode.Substring(4, 4);
            strs[2] = checkCode.Substring(8, 4);
             
            StringBuilder strBuilder = new StringBuilder(string.Empty);
            for (int i = 0; i < strs.Length; i++) {
                strBuilder.Append(strs[i]);
                if (i < strs.Length - 1) {
                    strBuilder.Append('-');
                }
            }
            checkCode = strBuilder.ToString();

            return checkCode;
        } else {
            return code; 
        }
    }
    
    /// <summary>
    /// Grants the coupon reward after the confirm step succeeds. A code that is not 14 characters
    /// long, meaning one that CodeCheck could not regroup, only gets an error log, and the pop-up
    /// stays open.
    /// </summary>
    void getReward(string code) {
        if (code.Length == 14) {
            string itemID = "110002";
            int price = 3000;

            // The base grant is the 3000 held in price. If the player already owns the item, the
            // item's own shop price is added, so an owned item priced 1000 would make the grant
            // 4000 gold.
            int goldAmount = price;
            // When the item is not owned, it goes through buyProcess with a callback that applies
            // the look by the same ID, and the grant stays at the base amount.
            if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID)) {
                basicLookList.Logic logic = new basicLookList.Logic(Singleton<MasterPopUpManager>.Instance.nowScene, Singleton<MasterPopUpManager>.Instance.gLookChangePopUp);
                logic.buyProcess(Singleton<ShopManager>.Instance.getBasicLookData(itemID), delegate { Singleton<CharacterLookManager>.Instance.lookChangeByID(0, itemID, true); } );
            } else {
                goldAmount += Singleton<ShopManager>.Instance.getBasicLookData(itemID).item.price;
            }

            GoldManager.gainGold(goldAmount, true);

            // The reward pop-up shows the same goldAmount, so it reports the raised total when the
            // item was already owned.
            Singleton<MasterPopUpManager>.Instance.openCouponrewardpopup("gold_icon", goldAmount + " 골드", "사전예약 보상을 받았습니다.");
            // The coupon pop-up closes only after the gold is added and the reward pop-up has
            // opened.
            EndLayer();
        } else {
            Debug.LogError("잘못된 코드 : " + code); 
        }
    }

    /// <summary>
    /// Builds the URL-encoded form body that every step posts. Both values are escaped, so
    /// characters such as &amp; or = in the code cannot split fields, and a null value is sent as
    /// an empty one.
    /// </summary>
    private string BuildCouponBody(string code) {
        return "couponId=" + System.Uri.EscapeDataString(code ?? string.Empty)
            + "&memberId=" + System.Uri.EscapeDataString(Singleton<DataTable>.Instance.CouponID.data ?? string.Empty);
    }

    /// <summary>
    /// Asks the server whether the code can be used; this is the first step. The request is sent
    /// before the first wait. The loop then polls isDone once per frame, and after a response it
    /// waits another 0.1 seconds before parsing.
    /// </summary>
    IEnumerator CouponCheck(string code) {
        string urlStr = BundleManager.cssURL + "/api/coupon/useCheck";
        string body = BuildCouponBody(code);
        WWW www = Singleton<BundleManager>.Instance.APIPost(urlStr, body);

        try {
            yield return  ( new WaitForSeconds(0.1f) );
            mIsSuccess = false;
            while (true) {
                if ( www.isDone ) {
                    // A transport error sets nothing, so the flag stays false, the loop breaks,
                    // and the finally block posts the check again.
                    if ( www.error == null ) {
                        yield return  (new WaitForSeconds(0.1f));
                        string result = www.text;
                        JSONObject jsonObj = new JSONObject(result);
                        
                        // For any meta code other than 200, the chain ends with a toast and no
                        // retry.
                        if (jsonObj.GetField("meta").GetField("code").n == 200) {
                            string useResultCode = jsonObj.GetField("response").GetField("useResultCode").str;

                            // USE_ABLE hands off to useCoupon, and the flag is set first so this
                            // coroutine's finally block does not also retry. A result code not
                            // listed here leaves the flag false, so the check is posted again.
                            if (useResultCode == "USE_ABLE") {
	                            mIsSuccess = true;
                                StartCoroutine(useCoupon(code));
	                        } else if (useResultCode == "INVALIDED") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("잘못된 입력값입니다.");
                            } else if (useResultCode == "NO_SUCH_COUPON") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("존재하지 않는 쿠폰입니다.");
                            } else if (useResultCode == "NOT_START_EVENT") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("아직 이벤트가 시작되지 않았습니다.");
                            } else if (useResultCode == "END_EVENT") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("해당 이벤트가 종료되었습니다..");
                            } else if (useResultCode == "NOT_EVENT_USE_PERIOD") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("이벤트 사용 가능 시간이 아닙니다.");
                            } else if (useResultCode == "EXCEEDED_USE_CNT") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("사용 가능 회수를 초과하여 사용할 수 없습니다.");
                            } else if (useResultCode == "INVALIDED_USER") {
                                mIsSuccess = true;
                                Singleton<MasterPopUpManager>.Instance.openOkPopup("이벤트 대상자가 아닙니다.");
	                        }
                        } else {
                            mIsSuccess = true;
                            Singleton<MasterPopUpManager>.Instance.openToastpopup("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");        
                        }
                    }
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        } finally {
            // The request is disposed however the coroutine ends, whether the loop exits by break
            // or by an exception while parsing.
            www.Dispose();
            if (!mIsSuccess) {
                StartCoroutine(CouponCheck(code));
            }
        }
    }

    /// <summary>
    /// Asks the server to use the code; this is the second step, started only by CouponCheck on
    /// USE_ABLE. It polls and waits the same way as the check.
    /// </summary>
    IEnumerator useCoupon(string code) {
        string urlStr = BundleManager.cssURL + "/api/coupon/use"; 

        string body = BuildCouponBody(code);
        WWW www = Singleton<BundleManager>.Instance.APIPost(urlStr, body);
   
        try {
            yield return  ( new WaitForSeconds(0.1f) );
            mIsSuccess = false;
            while (true) {
                if ( www.isDone ) {
                    if ( www.error == null ) {
                            yield return  (new WaitForSeconds(0.1f));
                            string result = www.text;
                            JSONObject jsonObj = new JSONObject(result);
                            if (jsonObj.GetField("meta").GetField("code").n == 200) {
                                string useResultCode = jsonObj.GetField("response").GetField("useResultCode").str;
                                    
                                JSONObject aObj = jsonObj.GetField("response").GetField("aObject");
                                string gift_type = aObj.GetField("gift_type").str;
                                string gift_data = aObj.GetField("gift_data").str;
                                    
                                // SUCCESS starts confirmCoupon. Compared with the check step, the
                                // remaining codes add ALREADY_ENTROLLED and three server-fault
                                // codes, and each of them ends the chain with a message.
                                if (useResultCode == "SUCCESS") {
	                                mIsSuccess = true;
                                    StartCoroutine(confirmCoupon(code));
	                            } else if (useResultCode == "INVALIDED") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("쿠폰을 사용할 수 없는 입력값입니다.");
                                } else if (useResultCode == "NO_SUCH_COUPON") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("존재하지 않는 쿠폰에 대한 사용요청입니다.");
                                } else if (useResultCode == "NOT_START_EVENT") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("아직 이벤트가 시작되지 않았습니다."); 
                                } else if(useResultCode == "END_EVENT") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("해당 이벤트가 종료되었습니다."); 
                                } else if(useResultCode == "NOT_EVENT_USE_PERIOD") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("이벤트 사용 가능 시간이 아닙니다."); 
                                } else if(useResultCode == "EXCEEDED_USE_CNT") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("사용 가능 회수를 초과하여 사용할 수 없습니다.");
                                } else if(useResultCode == "INVALIDED_USER") {
                                    mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("이벤트 대상자가 아닙니다.");
	                            } else if(useResultCode == "ALREADY_ENTROLLED") {
	                                mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("이미 보상을 받은 사용자입니다.");
                                } else if(useResultCode == "NETWORK_FAILED") {
	                                mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("네트워크 장애입니다.");
                                } else if(useResultCode == "CENTER_SERVER_ERROR") {
	                                mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("서버 내부 장애가 발생하였습니다.");
                                } else if(useResultCode == "PROCESS_ERROR") {
	                                mIsSuccess = true;
                                    Singleton<MasterPopUpManager>.Instance.openOkPopup("쿠폰 처리중 서버 내부 장애가 발생하였습니다."); 
	                            }
                            } else {
                                // Unlike in the other two steps, this branch shows the toast
                                // without setting the flag, so a non-200 meta code also leads to
                                // the use request being posted again.
                                Singleton<MasterPopUpManager>.Instance.openToastpopup("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");        
                            }
                        }
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        } finally {
            www.Dispose();
            if (!mIsSuccess) {
                StartCoroutine(useCoupon(code));
            }
        }
    }

    /// <summary>
    /// Confirms the used coupon; this is the last step, started only by useCoupon on SUCCESS. Meta
    /// code 200 grants the reward through getReward, and a transport error posts only this step
    /// again.
    /// </summary>
    IEnumerator confirmCoupon(string code) {
        string urlStr = BundleManager.cssURL + "/api/coupon/confirm";
        string body = BuildCouponBody(code);
        WWW www = Singleton<BundleManager>.Instance.APIPost(urlStr, body);
        
        try {
            yield return  ( new WaitForSeconds(0.1f) );
            mIsSuccess = false;
            while (true) {
                if ( www.isDone ) {
                    if ( www.error == null ) {
                        yield return  (new WaitForSeconds(0.1f));
                        string result = www.text;
                        JSONObject jsonObj = new JSONObject(result);
                            
                        if (jsonObj.GetField("meta").GetField("code").n == 200) {
                            // getReward runs before the flag is set. The flag is then set whether
                            // or not the code length let getReward pay out.
                            getReward(code);
	                        mIsSuccess = true;
	                    } else {
                            mIsSuccess = true;
                            Singleton<MasterPopUpManager>.Instance.openToastpopup("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");        
                        }
                    }
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        } finally {
            www.Dispose();
            // A failed confirm sends the confirm again; the use it confirms is already counted.
            if (!mIsSuccess) {
                StartCoroutine(confirmCoupon(code));
            }
        }
    }
}
