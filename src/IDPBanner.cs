/*
 * Contract for a banner that is given a CDPBannerMgr through onUse, then stepped, drawn, shown,
 * hidden, faded, moved and given a new texture and size.
 */
using UnityEngine;

public interface IDPBanner
{
    void release();

    void process();

    void draw();

    void onError(object obj);

    void onDebug(object obj);

    void onReinit(Texture2D tex, Vector2 size);

    string getSavePath();

    Vector2 getPosite2();

    void setPosite2(Vector2 posite);

    void onShow();

    void onHide();

    string getRequestAddress();

    void setAlpha(float alpha);

    void onUse(CDPBannerMgr mgr);
}
