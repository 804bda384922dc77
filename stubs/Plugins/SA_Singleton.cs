// Stand-in for the plug-in toolkit's MonoBehaviour singleton base (SA_Singleton<T>): the same one live instance as the
// game's own Singleton<T>.
public class SA_Singleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
{
}
