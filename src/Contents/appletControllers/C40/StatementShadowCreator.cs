/*
 * Sets up a shadow level: the base setup runs, then only one builder is left on the build bar and
 * its build method is set to None.
 */
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    internal class StatementShadowCreator : StatementCreator
    {
        public StatementShadowCreator(Installer modelBuilder, Installer emptyBuilder)
        {
            _modelBuilder = modelBuilder;
            _emptyBuilder = emptyBuilder;
        }

        public override void CreateStatement(Model3D model)
        {
            base.CreateStatement(model);
            
            // A random builder is kept, because the others are deactivated at random.
            SetActiveBuilders(1);

            _emptyBuilder.BuildBar.ActiveBuilder.SetState(BuildMethods.None);
        }
    }
}
