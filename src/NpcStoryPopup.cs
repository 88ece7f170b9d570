/*
 * Popup that shows an NPC image and story text. On close it releases the image and then runs the
 * caller's close handler once.
 */
using System;
using UI;

public class NpcStoryPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public string image;
        public string story;
        public string[] animationParam;
        public Action OnCloseHandler;
    }

    public UITexture image;
    public UILabel story;
    public UIButton closeButton;

    private Parameter _param;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // Expects a Parameter; any other type leaves _param null, and the next line dereferences
        // it.
        _param = orgParam as Parameter;
        BuilderFactory.Instance.HandyBuild(image, _param.image);
        story.text = _param.story;
    }

    public void OnClickHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        BuilderFactory.Instance.Release(image);
        if (_param != null && _param.OnCloseHandler != null)
        {
            Action handler = _param.OnCloseHandler;
            // Cleared before the handler runs, so a second OnClose, even one started inside the
            // handler, skips the handler.
            _param = null;
            handler();
        }
    }
}
