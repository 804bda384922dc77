// Effect and illustration prefabs: particle/star (my room's start button effect) and illust/<name> for every
// illustration the stories and tables name (a 2D sprite named after it).
using UnityEngine;

namespace Host
{
    public class EffectPrefabs : IBuilders
    {
        public void Register()
        {
            UnityEngine.Prefabs.Register("particle/star", () =>
            {
                var go = Ui.Obj("star", (Transform)null);
                go.AddComponent<ParticleSystem>();
                return go;
            });

            var names = new System.Collections.Generic.List<string> { "illust_episode1", "illust_puzzle" };
            for (int i = 1; i <= 5; i++) { names.Add("illust_sp_date" + i); names.Add("illust_ending" + i); }
            foreach (var n in names)
                UnityEngine.Prefabs.Register(Illust.illustCommonPath + n, () => Ui.Obj(n, (Transform)null).AddComponent<UI2DSprite>().gameObject);
        }
    }
}
