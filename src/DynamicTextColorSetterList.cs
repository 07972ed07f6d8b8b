/*
 * In edit and play mode, whenever inspector values change, copies the chosen color to every
 * non-null text in the list.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicTextColorSetterList : MonoBehaviour {

    public Color32 color;
    public List<DynamicText>texts;

    void OnValidate()
    {
        for(int i=0;i<texts.Count;i++)
        {
            if(texts[i]!=null)
            {
                texts[i].color = this.color;
            }
        }
    }
}
