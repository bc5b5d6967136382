using System.Collections.Generic;
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    /// <summary>
    /// Checks a copied brick model against the accepted ones and lists the bricks placed wrongly.
    /// </summary>
    public interface IModel3DValidator
    {
        bool ValidateModels(List<Model3D> correctModels, Model3D copyModel);

        List<Model3DWrongBrick> GetWgrongBricks(Model3D correctModel, Model3D wrongModel);
    }
}
