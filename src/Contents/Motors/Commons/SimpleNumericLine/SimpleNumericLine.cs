/*
 * Builds a number line between two border transforms. Labels and separators are instantiated under
 * a container and placed by linear interpolation of a 0-to-1 fraction between the borders. Each
 * one is tracked so ClearLine can destroy it. Callers fill HelpValues and then call
 * InstantiateHelpNodes to spread those values evenly below the line.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;

namespace Contents.Motors.Commons.SimpleNumericLine
{
	public class SimpleNumericLine : MonoBehaviour
	{
		#region PRIVATE VARIABLES

		private List<NodeSimpleNumericLine> _nodesInLine = new List<NodeSimpleNumericLine>();
		private List<GameObject> _separatorsInLine = new List<GameObject>();
		/// <summary>
		/// Cleared by ClearLine, so values must be added again after each clear.
		/// </summary>
		public List<string> HelpValues { get; } = new List<string>();
		#endregion
		#region SERIALIZED VARIABLES

		[SerializeField] private Transform _borderLeft;
		[SerializeField] private Transform _borderRight;
		[SerializeField] private Transform _numberContainer;
		[SerializeField] private GameObject _topNumberPrefab;
		[SerializeField] private GameObject _bottomNumberPrefab;
		[SerializeField] private GameObject _separatorPrefab;
		#endregion

		public void AddNumberToLine(NumberSimpleNumericLineParameters numberToLine)
		{
			// Top parameters use the top prefab; any other vertical position uses the bottom one.
			NodeSimpleNumericLine nodeSimpleNumericLine = numberToLine.PositionVertical == PositionVertical.Top
				? _topNumberPrefab.InstantiateAndGet<NodeSimpleNumericLine>(_numberContainer)
				: _bottomNumberPrefab.InstantiateAndGet<NodeSimpleNumericLine>(_numberContainer);

			_nodesInLine.Add(nodeSimpleNumericLine);
			nodeSimpleNumericLine.SetText(UtilFunctions.NumberToString(numberToLine.Value));
			nodeSimpleNumericLine.transform.position = GetPositionOnLine(numberToLine.Position);
		}

		/// <summary>
		/// Same placement as the single-number overload, applied to each element in order.
		/// </summary>
		public void AddNumberToLine(NumberSimpleNumericLineParameters[] numbersToLine)
		{
			foreach (NumberSimpleNumericLineParameters numberToLine in numbersToLine)
			{
				NodeSimpleNumericLine nodeSimpleNumericLine = numberToLine.PositionVertical == PositionVertical.Top
					? _topNumberPrefab.InstantiateAndGet<NodeSimpleNumericLine>(_numberContainer)
					: _bottomNumberPrefab.InstantiateAndGet<NodeSimpleNumericLine>(_numberContainer);

				_nodesInLine.Add(nodeSimpleNumericLine);
				nodeSimpleNumericLine.SetText(UtilFunctions.NumberToString(numberToLine.Value));
				nodeSimpleNumericLine.transform.position = GetPositionOnLine(numberToLine.Position);
			}
		}

		public void InstantiateHelpNodes()
		{
			for (int i = 0; i < HelpValues.Count; i++)
			{
				NodeSimpleNumericLine nodeSimpleNumericLine = _bottomNumberPrefab.InstantiateAndGet<NodeSimpleNumericLine>(_numberContainer);
				_nodesInLine.Add(nodeSimpleNumericLine);
				nodeSimpleNumericLine.SetText(UtilFunctions.NumberToString(HelpValues[i]));
				// Spreads values from end to end; 5 values land at 0, 0.25, 0.5, 0.75 and 1. A
				// single value is placed in the middle.
				nodeSimpleNumericLine.transform.position = GetPositionOnLine(HelpValues.Count > 1 ? (float)i / (HelpValues.Count - 1) : 0.5f);
			}
		}

		public void AddSeparators(int numberOfSeparators)
		{
			// Places numberOfSeparators + 1 marks at i/(n+1), which includes the left end but not
			// the right: 3 gives 0, 0.25, 0.5 and 0.75.
			for (int i = 0; i < numberOfSeparators + 1; i++)
			{
				GameObject separator = Instantiate(_separatorPrefab, _numberContainer.transform);
				_separatorsInLine.Add(separator);
				separator.transform.position = GetPositionOnLine((float)i / (numberOfSeparators + 1));
			}
		}

		public void ClearLine()
		{
			HelpValues.Clear();
			// HelpValues is also emptied, so a later InstantiateHelpNodes places nothing until it
			// is refilled.
			foreach (var node in _nodesInLine)
			{
				Destroy(node.gameObject);
			}
			_nodesInLine.Clear();

			foreach (var separator in _separatorsInLine)
			{
				Destroy(separator);
			}
			_separatorsInLine.Clear();
		}

		private Vector3 GetPositionOnLine(float position)
		{
			// Interpolates world positions: 0 is the left border, 1 the right and 0.5 the
			// midpoint; values outside 0-1 extend past the borders.
			return _borderLeft.position + (_borderRight.position - _borderLeft.position) * position;
		}
	}
}
