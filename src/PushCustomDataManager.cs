/*
 * Holds one pending push-notification popup request and opens the matching popup once the player
 * is in the lobby. pushPopupType only decides whether there is a request at all, while
 * pushCustomData carries the popup kind and item that are used. ProcessPopupByPush can be called
 * repeatedly: it does nothing while no request is set, while a modal loader is up or outside the
 * lobby, so the request waits for a later call.
 */
using UnityEngine;

public class PushCustomDataManager : Singleton<PushCustomDataManager>
{
    public PushCustomPopupType pushPopupType;
    public PushCustomDatas pushCustomData = new PushCustomDatas();

    public PushCustomDataManager()
    {

    }

    public void Reset()
    {
        pushPopupType = PushCustomPopupType.None;
    }

    public void ProcessPopupByPush()
    {
        // Leaves the request pending when nothing is queued or a modal loading screen is showing.
        if (pushPopupType == PushCustomPopupType.None || MonoSingleton<UIManager>.Instance.IsModalLoading) return;

        if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
        {
            // Existing popups are closed before the push popup opens.
            MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);

            // The case is picked from pushCustomData.type, not from pushPopupType, so both must be
            // set for a popup to appear.
            switch ((PushCustomPopupType)pushCustomData.type)
            {
                case PushCustomPopupType.OneMoreBetterBuyCoin:
                    PopupShopSalesCoinByPush popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSecretSale) as PopupShopSalesCoinByPush;
                    popup.SetData(pushCustomData.item);
                    break;
                case PushCustomPopupType.BoosterPack:
                    // Only the hammer, crane and candy pack boosters open the booster popup. Any
                    // other item opens nothing, yet the request is still cleared below.
                    if (pushCustomData.item == (int)ServerItemIndex.BoosterCrane || pushCustomData.item == (int)ServerItemIndex.BoosterCandyPack || pushCustomData.item == (int)ServerItemIndex.BoosterHammer)
                    {
                        PopupBoosterPack popupBooster = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupBoosterPack2) as PopupBoosterPack;
                        popupBooster.SetPopup(ServerDataTable.GetBoosterTypeFromServerItemIndex((ServerItemIndex)pushCustomData.item), true);
                    }
                    break;

                case PushCustomPopupType.ShopCoin2:
                    MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoinShop2);
                    break;
            }

            // Reached for every type, including ones no case matches, so an unmatched request is
            // dropped after one lobby pass; only pushPopupType is cleared, pushCustomData keeps
            // its values.
            Reset();
        }
    }
}
