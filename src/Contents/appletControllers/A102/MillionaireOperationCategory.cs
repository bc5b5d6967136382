/*
 * One category tile of the activity, holding its operation type, statement and help text ids, and
 * a link to the next tile. GenerateStatement walks these links to decide which generator method
 * fills each slot. The three methods switch the tile between highlighted, resolved and normal
 * colors.
 */
namespace Contents.AppletControllers.A102
{
    public class MillionaireOperationCategory : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.UI.Image _backgroundImage;
        [UnityEngine.SerializeField] private UnityEngine.UI.Image _spriteImage;
        [UnityEngine.SerializeField] UnityEngine.Color _higlightColor;
        [UnityEngine.SerializeField] UnityEngine.Color _normalColor;
        [UnityEngine.SerializeField] UnityEngine.Color _doneColor;
        [UnityEngine.SerializeField] MillionaireOperationCategory _nextOperationType;
        [UnityEngine.SerializeField] private string[] _statementId;
        [UnityEngine.SerializeField] private string[] _helpTextId;
        [UnityEngine.SerializeField] A102StatementGenerator.OperationType _operationType;

        public string[] StatementID { get { return _statementId; } }    
        public string[] HelpTextID { get { return _helpTextId; } }    
        public MillionaireOperationCategory NextOperation { get { return _nextOperationType; } }
        
        public UnityEngine.Sprite Sprite { get { return _spriteImage.sprite; } }
        
        public A102StatementGenerator.OperationType OperationType { get { return _operationType; } }
        
        public void StartOperation()
        {
            _backgroundImage.color = _higlightColor;
        }

        public void MarkResolved()
        {
            _backgroundImage.color = _doneColor;
            // Keeps the sprite's color channels but takes the alpha from the done color, so the
            // icon fades by that amount.
            _spriteImage.color = new UnityEngine.Color(_spriteImage.color.r, _spriteImage.color.g, _spriteImage.color.b, _doneColor.a);
        }

        public void ResetType()
        {
            // Restores full opacity on the sprite that MarkResolved faded.
            _spriteImage.color = new UnityEngine.Color(_spriteImage.color.r, _spriteImage.color.g, _spriteImage.color.b, 1);
            _backgroundImage.color = _normalColor;
        }
    }
}
