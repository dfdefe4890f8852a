/*
 * An asset that holds a sprite and a change event. Changing the sprite does not raise the event;
 * InvokeOnChange must be called, and it does nothing when there are no listeners.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "ImageBox", menuName = "Gals/ImageBox", order = 1)]
[Serializable]
public class SpriteBox : ScriptableObject
{
  public Sprite sprite;


      public event Action  OnChange;
    
        public void InvokeOnChange()
        {
            OnChange?.Invoke();
        }


    
}
