/*
 * Runs the multiplication help panel. It writes the operands and product to the text fields, fills
 * a grid with one ball per unit of the product, and asks a tables help controller for a help text
 * that a help component then shows. Closing is passed to the A35 controller's instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TELDAFEN
{
	public class BufferHelp : MonoBehaviour
	{
		public GameObject _helpBuffer;
		public TextMeshProUGUI _text1;
		public TextMeshProUGUI _text2;
		public TextMeshProUGUI _text3;
		public GridLayoutGroup _ballsGrid;
		public GameObject _ballPrefab;
		private MultiplicationTablesHelpController _tablesHelpController;
		
		void Start()
		{
			// The helper is only created in Start, so calling MultiplicationMessageHelp before
			// Start throws.
			_tablesHelpController = new MultiplicationTablesHelpController();
		}

		public void DeactivateBuffer()
		{
			Contents.AppletControllers.TELDAFEN.A35Controller.A35Instance.CloseHelpBuffer();
		}



		public void Event_Text1(string text)
		{
			_text1.text = text;
		}
		
		public void Event_Text2(string text)
		{
			_text2.text = text;
		}
		
		public void Event_Text3(string text)
		{
			_text3.text = text;
		}

		public void RepresentMx(float[] ops)
		{
			float _totalRepresent = ops[0] * ops[1];
			// For 3 × 4, the grid gets 3 as its constraint count and 12 balls. A fractional
			// product rounds up in ball count: 1.5 gives 2. Balls from earlier calls stay in the
			// grid, because this method only adds.
			_ballsGrid.constraintCount = (int)ops[0];

			_text1.text = ops[0].ToString();
			_text2.text = ops[1].ToString();
			_text3.text = _totalRepresent.ToString();
			for (int i = 0; i < _totalRepresent; i++)
			{
				GameObject ball = Instantiate(_ballPrefab, _ballsGrid.transform);
			}
			
			
		}
		
		public void MultiplicationMessageHelp(Core.UI.Components.UIHelpComponentPro helpComponent, float[] operators)
		{
			// The helper is reset before each lookup, and a help text is shown only when the
			// lookup succeeds.
			_tablesHelpController.Reset();

			MultiplicationTablesHelpController.HelpTextComposition helpTextComposition;
	
			if (_tablesHelpController.GetHelpTextIdComposition(operators[0],operators[1], out helpTextComposition, 
				    MultiplicationTablesHelpController.ActivityType.A63))
			{
				Debug.Log("has help------------------------------");
				helpComponent.ShowHelpText(helpTextComposition.TextId, helpTextComposition.Parameters, 
					Core.UI.Others.UIBaffle.BaffleType.vertical, null, 0f, true, 0f);
			}
		}
   	}
}
