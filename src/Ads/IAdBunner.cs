/*
 * Banner ad handle whose only operation cancels its pending request.
 */
namespace Ads
{
    public interface IAdBunner
    {
        void CancelRequest();
    }
}
