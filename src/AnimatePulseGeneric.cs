/*
 * Drives one float field of any object by reflection. Each frame it writes a value that bounces
 * between m_start and m_end at m_animationSpeed. Start reads the field once, and a missing field
 * or a non-float value leaves m_normalValue at 0.
 */
using UnityEngine;
using System.Reflection;


public class AnimatePulseGeneric : MonoBehaviour
{
    [SerializeField]
    private string m_PropertyName;

    [SerializeField]
    private Object m_AnimateObject;

    [SerializeField]
    private float m_start;

    [SerializeField]
    private float m_end;

    public float m_animationSpeed;

    private float m_normalValue;


    private void Start()
    {
        object value = getProperty(m_AnimateObject, m_PropertyName);
        if (value is float && value != null) 
            m_normalValue = (float)value;
    }

    private void Update()
    {
        SetProperty(m_AnimateObject, m_PropertyName, m_start + Mathf.PingPong(Time.time * m_animationSpeed, m_end - m_start));
    }

    private object getProperty(object obj, string fieldName)
    {
        object value = null;
        // GetField with only a name finds public fields, not properties. An unknown name makes
        // getProperty return null.
        FieldInfo field = obj.GetType().GetField(fieldName);
        if (field != null)
        {
            value = field.GetValue(obj);
        }
        return value;
    }

    public static void SetProperty(object obj, string fieldName, object newValue)
    {
        FieldInfo field = obj.GetType().GetField(fieldName);
        // An unknown field name is skipped without any error.
        if (field != null)
        {
            field.SetValue(obj, newValue);
        }
    }
}
