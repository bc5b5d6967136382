/*
 * Base class for the statement setup on two Installers. One shows the target model, and the other
 * gets a blank model of the same type for the player to build.
 */
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    internal abstract class StatementCreator
    {
        protected Installer _modelBuilder;
        protected Installer _emptyBuilder;

        public virtual void CreateStatement(Model3D model)
        {
            _modelBuilder.ModelsManager.LoadModel(model);
            _emptyBuilder.ModelsManager.LoadModel(model.Type);
            // Clears every brick of the freshly loaded model, so the player starts from an empty
            // one.
            _emptyBuilder.ModelsManager.LoadedModel.ResetAllBricks();
        }

        protected void SetActiveBuilders(int numOfActiveBuilders)
        {
            for (var i = 0; i < _emptyBuilder.BuildBar.Builders.Count; i++)
            {
                _emptyBuilder.BuildBar.Builders[i].gameObject.SetActive(true);
            }
            // All builders are first reactivated. A count below 1 leaves them all active, and
            // otherwise random builders are turned off until the count is reached.
            if (numOfActiveBuilders < 1) return;
            while (_emptyBuilder.BuildBar.GetActiveBuilders() > numOfActiveBuilders)
            {
                _emptyBuilder.BuildBar.DeactivateRndBuilder();
            }
        }
    }
}
