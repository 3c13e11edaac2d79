using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The description of the chosen level beside its lessons.
    /// </summary>
    public class LessonsDecsWidget : MonoBehaviour
    {
        [SerializeField] Text m_Title;
        [SerializeField] Text m_Desc;
        /// <summary>
        /// Starts empty, until a level is chosen.
        /// </summary>
        public void Init(LessonsPage page)
        {
            ResetDecs();
        }

        /// <summary>
        /// Shows the title and description of the chosen level (ProxyModulesData.CurrentLevelId).
        /// </summary>
        public void InitLessonSetting()
        {
            var modules = ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules);
            var levels = modules.GetTabelModel(EnMissionCfg.Levels);
            string title = string.Empty, desc = string.Empty;
            levels?.GetValue(ref title, modules.CurrentLevelId.ToString(), "level_title");
            levels?.GetValue(ref desc, modules.CurrentLevelId.ToString(), "level_desc");
            m_Title.text = title;
            m_Desc.text = desc;
        }

        public void ResetDecs()
        {
            m_Title.text = string.Empty;
            m_Desc.text = string.Empty;
        }
    }
}
