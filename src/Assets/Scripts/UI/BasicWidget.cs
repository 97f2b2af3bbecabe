/*
 * Base for value-showing widgets; all three SetValue overloads do nothing here, so subclasses
 * override what they display.
 */
using UnityEngine;

public class BasicWidget : MonoBehaviour {


    public virtual void SetValue(string value)
    {
    }

    public virtual void SetValue(float value)
    {
    }

    public virtual void SetValue(int value)
    {
    }

    private void Save<T>(T objToSave, System.Runtime.Serialization.SerializationInfo info)
    {
        // The key joins the widget type name and the value type name, e.g. "TextIconWidgetInt32";
        // Load uses the same key.
        string key = GetType().Name + objToSave.GetType().Name;
        System.Type type = objToSave.GetType();

        info.AddValue(key, objToSave, type);
    }



    private void Load<T>(T objToLoad, System.Runtime.Serialization.SerializationInfo info)
    {
        string key = GetType().Name + objToLoad.GetType().Name;
        System.Type type = objToLoad.GetType();

        objToLoad = (T)info.GetValue(key, type);
    }


}
