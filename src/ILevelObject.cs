/*
 * Contract for a level object that is loaded from and saved to binary streams, switched in and out
 * of editing, stepped, drawn, paused and resumed.
 */
using System.IO;

public interface ILevelObject
{
    void release();

    ObjectTypes.E_OBJECT_TYPE getType();

    void create(BinaryReader bin, int rmsVersion);

    void saveToWriter(BinaryWriter bin);

    void enableEdit();

    void disableEdit();

    void onEndConstructLevel();

    void draw();

    void postDraw();

    void process();

    CObject2D getObject();

    CTouch getTouch();

    CSwitcher getSwitcher();

    CJoint getJoint();

    bool isSaveded();

    void onPause();

    void onResume();

    int getId();

    bool isEditing();

    int getLayer();
}
