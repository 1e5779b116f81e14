// The main scene's cross-promotion part: CrossPromo with its CrossPromoUI (start button, banners panel,
// new-banner counter, parental popup, facebook and exit buttons, banner group, banner prefab) and
// CrossPromoExample, which calls CrossPromo.Init in its Start.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>Builds the cross-promo objects; returns the start button (UIController.crossPromoButton).</summary>
    static GameObject BuildCrossPromo(Transform ui)
    {
        var root = Obj("CrossPromo", ui);
        var ui2 = Add<CrossPromo.CrossPromoUI>(root);
        var start = Obj("CrossPromoButton", root.transform);
        Img("StartImage", start.transform);
        ui2.textStartButton = Label("StartText", start.transform);
        ui2.objStartButton = start;
        ui2.objNewCounter = Obj("NewCounter", start.transform);
        ui2.textNewCounter = Label("NewCount", ui2.objNewCounter.transform);
        var panel = ui2.objBanners = Obj("CrossPromoBanners", root.transform, false);
        ui2.textTitleBanner = Label("Title", panel.transform);
        ui2.bannerGroup = Obj("BannerGroup", panel.transform).transform;
        // The list's banners come at their line's index (from 1): the facebook button heads the group.
        ui2.objBtnFacebook = Obj("FacebookButton", ui2.bannerGroup);
        ui2.objBtnExit = Obj("ExitButton", panel.transform);
        var popupGo = Obj("ParentalPopup", root.transform, false);
        var popup = ui2.popup = Add<CrossPromo.CrossPromoPopup>(popupGo);
        popup.textParentPopup = Label("PopupText", popupGo.transform);
        var hold = Obj("HoldButton", popupGo.transform);
        popup.textParentButton = Label("HoldText", hold.transform);
        popup.textCounter = Label("Counter", hold.transform);

        var banner = ui2.bannerPrefab = Prefab("CrossPromoBanner");
        var b = Add<CrossPromoBanner>(banner);
        b.imgBg = Img("Background", banner.transform);
        b.imgBanner = Img("Banner", banner.transform);

        Add<CrossPromo.CrossPromo>(root).ui = ui2;
        Add<CrossPromoExample>(Obj("CrossPromoExample"));
        return start;
    }
}
