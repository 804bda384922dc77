// Daily attendance gold (the time server's clock decides) and coupons against the coupon server, through the host.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks two networked features through the host: the once-a-day attendance gold, which
    /// follows the time server's clock, and coupon redemption against the coupon server. Coupon
    /// traffic is observed through the recorded web requests: each request's last path segment
    /// names its step, so tests can count steps and read their order. Network failures are made by
    /// switching the web layer's network flag off for exactly one request, then back on. Gold,
    /// bought items and server-side use counts show whether a reward was given once.
    /// </summary>
    public class NetworkTests : Play
    {
        static DataTable D => DataTable.Instance;

        /// <summary>Waits for main; true when the attendance popup showed there (it is then closed).</summary>
        bool Daily()
        {
            // Fails with the host's screen dump if main is not reached within 30 seconds.
            Assert.True(At("main", 30), host.Show());
            // The popup opens a little after main appears; one second lets it show.
            host.Wait(1);
            bool shown = GameHost.OpenLayers().Contains("goldrewardpopup");
            if (shown) Do("click okBtn");
            return shown;
        }

        /// <summary>
        /// Only requests to the coupon API count; e.g. a URL ending in "/api/coupon/use" gives
        /// "use", in the order the requests were sent.
        /// </summary>
        string[] CouponRequests() => WWW.Requests.Where(u => u.StartsWith(host.Server.BaseUrl + "/api/coupon/")).Select(u => u.Substring(u.LastIndexOf('/') + 1)).ToArray();

        int Sent(string step) => CouponRequests().Count(s => s == step);

        /// <summary>The next request of a coupon step fails as with no network (those before it are answered).</summary>
        void FailNext(string step)
        {
            // The count before turning the network off tells a new request of this step apart from
            // earlier ones.
            int n = Sent(step);
            WWW.NetworkUp = false;
            // One frame after the request goes out lets it fail while the network is still down;
            // finally restores the network even when the assert fails.
            try { Assert.True(host.RunUntil(() => Sent(step) > n, 3), step + " not sent"); host.Step(); }
            finally { WWW.NetworkUp = true; }
        }

        void OpenCoupon()
        {
            Do("click couponBtn");
            host.Wait(1);
            // Fails unless the coupon popup layer is open after a second.
            Assert.Contains("couponpopup", GameHost.OpenLayers());
        }

        /// <summary>Types a code into the open coupon popup and presses its ok button.</summary>
        string Redeem(string code)
        {
            Do("type couponInput " + code);
            Do("click okBtn");
            host.Wait(1);
            // The screen dump is returned so callers can search it for the reply text shown.
            return host.Show();
        }

        [Fact]
        public void DailyGoldComesOncePerServerDay()
        {
            // Boots without clearing main, so the attendance popup is seen by Daily itself.
            Boot();
            host.CacheBundles();
            PelraRaPlugin.Instance.setAdFree();
            // First run of the day: the popup shows and pays 300.
            Assert.True(Daily());
            Assert.Equal(300, D.Gold.data);
            // Leaving main and coming back does not show the popup again that day.
            Do("click albumBtn");
            Assert.True(At("album"));
            Do("back");
            Assert.False(Daily());

            // The day of the last attendance, as saved from the server's clock.
            var day = DateTime.Parse(D.DailyGoldTime.data).Date;
            // 23:30 on the same server day: no popup after a restart.
            host.Server.Clock = day.AddHours(23.5);
            host.Restart();
            Assert.False(Daily());
            // 00:30 on the next day, but with the time server failing nothing is paid.
            host.Server.Clock = day.AddDays(1).AddHours(0.5);
            host.Server.TimeFails = true;
            host.Restart();
            Assert.False(Daily());
            // Once the time server answers, the new day pays: 300 + 300 = 600.
            host.Server.TimeFails = false;
            host.Restart();
            Assert.True(Daily());
            Assert.Equal(600, D.Gold.data);
        }

        [Fact]
        public void CouponGoesCheckUseConfirmAndGivesTheOutfitOrItsPrice()
        {
            ToMain();
            int gold = D.Gold.data;
            OpenCoupon();
            int sent = CouponRequests().Length;
            // The code typed in lower case and without dashes is counted as one use of
            // GIFT-2000-0001.
            var show = Redeem("gift20000001");
            // A redemption sends three steps in this order: useCheck, use, confirm.
            Assert.Equal(new[] { "useCheck", "use", "confirm" }, CouponRequests().Skip(sent));
            Assert.Equal(1, host.Server.CouponUses("GIFT-2000-0001", D.CouponID.data));
            Assert.Contains("couponrewardpopup", GameHost.OpenLayers());
            // The reward popup shows 3000 gold; the item is added and gold rises by 3000.
            Assert.Contains("itemName: 3000 골드", show);
            Assert.True(D.ItemBuyList.ContainsItem("110002"));
            Assert.Equal(gold + 3000, D.Gold.data);
            Do("click okBtn");
            Do("click shareCloseBtn");

            // the next run (a new local server on the same data folder) refuses it as used
            host.Stop();
            host.Boot();
            Assert.True(At("main", 30));
            ClearMain();
            OpenCoupon();
            // The used code is refused and gold does not change.
            Assert.Contains("사용 가능 회수를 초과하여 사용할 수 없습니다.", Redeem("GIFT-2000-0001"));
            Assert.Equal(gold + 3000, D.Gold.data);
            Do("click okBtn");
            // Another code pays 6000: 3000 + 6000 = 9000.
            Assert.Contains("itemName: 6000 골드", Redeem("TWIC-E0000002"));
            Assert.Equal(gold + 9000, D.Gold.data);

            // a use and a confirm lost on the network are sent again, and the reward comes once
            Do("click okBtn");
            OpenCoupon();
            sent = CouponRequests().Length;
            Do("type couponInput TWIC-E000-0002");
            Do("click okBtn");
            // The first use request fails; the test then waits for the popup to send use again.
            FailNext("use");
            int uses = Sent("use");
            Assert.True(host.RunUntil(() => Sent("use") > uses, 3), "use not sent again");
            host.Step();
            // The first confirm fails as well and is sent again.
            FailNext("confirm");
            host.Wait(1);
            // Each lost step appears twice in the log, yet the reward comes once: 9000 + 6000 =
            // 15000.
            Assert.Equal(new[] { "useCheck", "use", "use", "confirm", "confirm" }, CouponRequests().Skip(sent));
            Assert.Contains("itemName: 6000 골드", host.Show());
            Assert.Equal(gold + 15000, D.Gold.data);
        }

        [Fact]
        public void CouponRefusalsShowTheirMessagesAndNoNetworkOrMemberSendsNothing()
        {
            ToMain();
            // A coupon ID must be saved for the coupon server to be asked at all.
            Assert.NotEqual("", D.CouponID.data);
            OpenCoupon();
            Assert.Contains("존재하지 않는 쿠폰입니다.", Redeem("ABCD-EFGH-IJKL"));
            Do("click okBtn");
            Assert.Contains("아직 이벤트가 시작되지 않았습니다.", Redeem("SOON20990003"));
            Do("click okBtn");
            // after a finished attempt, a check lost on the network is sent again
            WWW.NetworkUp = false;
            try { Do("type couponInput ABCDEFGHIJKL"); Do("click okBtn"); }
            finally { WWW.NetworkUp = true; }
            host.Wait(1);
            Assert.Contains("존재하지 않는 쿠폰입니다.", host.Show());
            Do("click okBtn");
            int gold = D.Gold.data, sent = CouponRequests().Length;

            // With no reachability the popup shows a network toast and sends nothing.
            Application.internetReachability = NetworkReachability.NotReachable;
            WWW.NetworkUp = false;
            try { Assert.Contains("toastLabel: 네트워크 환경이 원활하지 않습니다.", Redeem("GIFT20000001")); }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; WWW.NetworkUp = true; }
            // An empty coupon ID gives a failure toast without a request.
            D.CouponID.data = "";
            Assert.Contains("toastLabel: 통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.", Redeem("GIFT20000001"));
            // Neither refusal sent a request or changed gold.
            Assert.Equal(sent, CouponRequests().Length);
            Assert.Equal(gold, D.Gold.data);
        }
    }
}
