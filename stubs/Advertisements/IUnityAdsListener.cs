// Stand-in for UnityEngine.Advertisements.IUnityAdsListener and ShowResult (Unity Ads 3.x): the callbacks of an ad's states.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);

        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }
}
