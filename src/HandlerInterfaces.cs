using UnityEngine;

/// <summary>
/// Every scene, popup and overlay handler. The Scene manager calls DoDataExchange after loading,
/// before the enter call.
/// </summary>
public interface IHandlerBase
{
    void DoDataExchange();
}

public interface IGameScene
{
    void OnEnterScene(object param);
    void OnLeaveScene();
}

/// <summary>
/// A popup may also define OnDidEnterPopup() and OnEscape(); the Scene manager sends them by
/// message.
/// </summary>
public interface IPopupWnd
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}

public interface IScrollPage
{
    void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
    void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

/// <summary>
/// Asked for every level slot of a page; enable false hides the slot.
/// </summary>
public interface IScrollLevel
{
    void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
