/*
 * Sets up a color level: the target model is loaded and an empty copy of the same type is
 * prepared. All building tools stay as the base class leaves them.
 */
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    internal class StatementColorCreator : StatementCreator
    {
        public StatementColorCreator(Installer modelBuilder, Installer emptyBuilder)
        {
            _modelBuilder = modelBuilder;
            _emptyBuilder = emptyBuilder;
        }

        public override void CreateStatement(Model3D model)
        {
            base.CreateStatement(model);
        }
    }
}
