/*
 * Holds the inspector references for the distribution-division applet and exposes them as
 * read-only properties. A70Controller reaches every sub-controller through these properties
 * instead of keeping its own fields. Nothing here checks for unassigned slots, so an empty one
 * shows up only when the controller first uses that property.
 */
namespace Contents.AppletControllers.DistributionDivision {
using UnityEngine;

public class A70Dependencies : MonoBehaviour {
    [SerializeField] private DDGridController _gridController;
    [SerializeField] private DDRobotsController _robotsController;
    [SerializeField] private DDOperationController _operationController;
    [SerializeField] private DDPainterController _painterController;
    [SerializeField] private A70Composer _activityComposer;
    [SerializeField] private A70DistributionPanel _distributionFinishedPanel;
    [SerializeField] private A70QuestionsPanel _questionsPanel;
    
    /// <summary>
    /// A70Controller reaches these two through HelpBaffle and HandController.
    /// </summary>
    [SerializeField] private A70HelpBaffle _helpBaffle;
    [SerializeField] private A70HandController _handController;

    public DDGridController GridController => _gridController;
    public DDOperationController OperationController => _operationController;
    public A70DistributionPanel DistributionFinishedPanel => _distributionFinishedPanel;
    public DDPainterController PainterController => _painterController;
    public A70Composer ActivityComposer => _activityComposer;
    public DDRobotsController RobotsController => _robotsController;
    public A70QuestionsPanel QuestionsPanel => _questionsPanel;
    public A70HelpBaffle HelpBaffle => _helpBaffle;
    public A70HandController HandController => _handController;

}
}
