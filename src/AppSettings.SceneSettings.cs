/*
 * Provides scene indexes as a SceneSettings block: a fixed logo scene, an editable main scene and
 * a read-only banner scene. Scene is an obsolete alias of the scene field. Each index is a plain
 * int with no range check in this class.
 */
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub class
    [InspectorMargin(20)]
    [InspectorHeader("Конфигурация сцен")]
    [InspectorTooltip("Параметры конфигурации сцен")]    
    [InspectorDivider]
    [InspectorCategory("Scene")]
    [InspectorOrder(50)]
    [ShowInInspector]
    public SceneSettings scene;
    
    [System.ObsoleteAttribute("use field: scene")]
    [InspectorHidePrimary]
    public SceneSettings Scene
    {
        get
        {
            return scene;
        }
    }

    [System.Serializable]
    public class SceneSettings
    {

        /// <summary>
        /// Constant 0, so the logo scene index is not configurable.
        /// </summary>
        [ShowInInspector]
        public int logoIndex
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Defaults to 1. mainIndex has a public setter, so code can change it at runtime.
        /// </summary>
        [InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private int _mainIndex = 1;
        [ShowInInspector]
        public int mainIndex
        {
            get
            {
                return _mainIndex;
            }
            set
            {
                _mainIndex = value;
            }
        }

        /// <summary>
        /// Defaults to -1 and is serialized.
        /// </summary>
        [InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private int _bannerIndex = -1;
        [InspectorHeader("It is index for scene with banner to Push-Cross Service")]
        [InspectorMargin(16)]
        [ShowInInspector]
        public int bannerIndex
        {
            get
            {
                return _bannerIndex;
            }
            private set
            {
            }
        }
        #endregion

    }
}
