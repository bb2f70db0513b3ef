namespace PriveLio.Scenes
{
    /// <summary>
    /// An overlay (top or bottom bar) shown over the scenes. param is the object[] given to
    /// Scene.ShowOverlay.
    /// </summary>
    public interface IUIOverlay
    {
        void OnEnterUIOveray(object param);
        void OnLeaveUIOveray();
    }
}
