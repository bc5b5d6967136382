/*
 * Sends a number to one of six visual representations: Initialization maps each RepresentationType
 * to a handler, and SetRepresentation looks the type up and runs it. Each handler clones its
 * template object under the given parent, activates it, passes the value to that component and
 * records the clone, so DestroySprites can remove all of them at once. Initialization must be
 * called before SetRepresentation, because the map is null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Motors.Commons
{
	public class NumberAsSprites : MonoBehaviour
	{
		[SerializeField] private GameObject _numberAsDice;
		[SerializeField] private GameObject _numberAsHands;
		[SerializeField] private GameObject _numberAsEggs;
		[SerializeField] private GameObject _numberAsMoney;
		[SerializeField] private GameObject _numberAsBalls;
		[SerializeField] private GameObject _numberAsText;

		/// <summary>
		/// Every clone made by the handlers; only DestroySprites clears it.
		/// </summary>
		private List<GameObject> _instantiatedRepresentations = new List<GameObject>();
		private Dictionary<NumberRepresentation.RepresentationType, UnityAction<int, Transform, Range>> _representationAction;

		public void SetRepresentation(int value, Transform parent, Range range, NumberRepresentation.RepresentationType representation)
		{
			// A type missing from the map throws KeyNotFoundException; Initialization maps all six
			// enum values.
			_representationAction[representation].Invoke(value, parent, range);
		}

		public void Initialization()
		{
			// Replaces any earlier map, so repeated calls leave the same six entries.
			_representationAction = new Dictionary<NumberRepresentation.RepresentationType, UnityAction<int, Transform, Range>>
			{
				{ NumberRepresentation.RepresentationType.Dices, SetDiceRepresentation},
				{ NumberRepresentation.RepresentationType.Hands, SetHandsRepresentation},
				{ NumberRepresentation.RepresentationType.Eggs, SetEggsRepresentation},
				{ NumberRepresentation.RepresentationType.Money, SetMoneyRepresentation},
				{ NumberRepresentation.RepresentationType.Balls, SetBallsRepresentation},
				{ NumberRepresentation.RepresentationType.Text, SetTextRepresentation},
			};
		}

		public void DestroySprites()
		{
			// Destroying each clone also removes its child objects; the list is then emptied, so a
			// second call finds nothing to destroy.
			foreach (GameObject representation in _instantiatedRepresentations)
			{
				Destroy(representation);
			}

			_instantiatedRepresentations.Clear();
		}

		#region Instantiation
		private void SetDiceRepresentation(int value, Transform parent, Range range = null)
		{
			NumberAsDices numberAsDice = _numberAsDice.InstantiateAndGet<NumberAsDices>(parent);
			numberAsDice.gameObject.SetActive(true);
			numberAsDice.SetRepresentation(value);
			_instantiatedRepresentations.Add(numberAsDice.gameObject);
		}

		private void SetHandsRepresentation(int value, Transform parent, Range range = null)
		{
			NumberAsHands _numberAsHands = this._numberAsHands.InstantiateAndGet<NumberAsHands>(parent);
			_numberAsHands.gameObject.SetActive(true);
			_numberAsHands.SetRepresentation(value);
			_instantiatedRepresentations.Add(_numberAsHands.gameObject);
		}

		private void SetEggsRepresentation(int value, Transform parent, Range range = null)
		{
			NumberAsEggs _numberAsEggs = this._numberAsEggs.InstantiateAndGet<NumberAsEggs>(parent);
			_numberAsEggs.gameObject.SetActive(true);
			// Uses the overload without a range, so each tray holds up to ten eggs.
			_numberAsEggs.SetRepresentation(value);
			_instantiatedRepresentations.Add(_numberAsEggs.gameObject);
		}

		private void SetMoneyRepresentation(int value, Transform parent, Range range = null)
		{
			NumberAsMoney _numberAsMoney = this._numberAsMoney.InstantiateAndGet<NumberAsMoney>(parent);
			_numberAsMoney.gameObject.SetActive(true);
			// The integer value widens to float for the money view.
			_numberAsMoney.GenerateEuros(value);
			_instantiatedRepresentations.Add(_numberAsMoney.gameObject);
		}

		private void SetBallsRepresentation(int value, Transform parent, Range range = null)
		{
			NumberAsBalls _numberAsBalls = this._numberAsBalls.InstantiateAndGet<NumberAsBalls>(parent);
			_numberAsBalls.gameObject.SetActive(true);
			_numberAsBalls.SetGripple(value);
			_instantiatedRepresentations.Add(_numberAsBalls.gameObject);
		}

		private void SetTextRepresentation(int value, Transform parent, Range range = null)
		{
			// The text view also takes a float, so the integer widens here.
			NumberAsText _numberAsText = this._numberAsText.InstantiateAndGet<NumberAsText>(parent);
			_numberAsText.gameObject.SetActive(true);
			_numberAsText.SetRepresentation(value);
			_instantiatedRepresentations.Add(_numberAsText.gameObject);
		}
		#endregion
	}
}
