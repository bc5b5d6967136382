/*
 * Prepares a city builder widget on selection by installing an empty ModelType.T4x4 model when the
 * widget is an Installer; the as cast makes any other widget a no-op.
 */
using Contents.Widgets.CityBuilder;
using UnityEngine;

namespace Core.ManipulativeZone.Modules.Selector.Adapters
{
    public class CityBuilderAdapter : BaseAdapter
    {
        #region Public Methods

        public override void Adapt(IWidget widget)
        {
            Installer cityBuilderInstaller = widget as Installer;
            if (cityBuilderInstaller != null)
            {
                cityBuilderInstaller.InstallEmptyModel(ModelType.T4x4);
            }
        }

        #endregion
    }
}
