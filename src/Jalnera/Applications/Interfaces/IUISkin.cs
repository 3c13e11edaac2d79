/*
 * Skin contracts covering a theme name, setters for rect scale and offset, and an asset definition
 * setter. IUIPartTheme<T> builds on the asset definition setter and adds getting and setting a
 * themed target of type T.
 */
using UnityEngine;
using Jalnera.Applications.Data;

namespace Jalnera.Applications.Interfaces
{
    public interface ISkinTheme
    {
        string ThemeName { get; set; }
    }

    public interface ISkinRectTransform
    {
       void SetRectScale(Vector2 scale);
       void SetRectOffset(Vector2 sizeDelta, Vector2 anchoredPosition);
    }

    public interface ISkinAssetDef
    {
        void SetAssetDef(AssetDef skinDef);
    }

    public interface IUIPartTheme<T> : ISkinAssetDef
    {
        T GetUI();

        void SetUI(T target);
    }


  
}
