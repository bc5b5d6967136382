namespace Contents.AppletControllers.DistributionDivision
{
    //Se lanza cuando un Widget le pide a su componente automático de posicionamiento (LayoutGroup) que actualize sus hijos.
    public class OnWidgetLayoutsRebuild : Core.EventManager.GameEvent
    {
        /// <summary>
        /// Carries no data; listeners should re-read positions after the layout rebuilds its
        /// children.
        /// </summary>
        public OnWidgetLayoutsRebuild() { }
    }
}
