/*
 * Builds a pie of equal slices by cloning one radially filled slice image and a separator line,
 * then colours a chosen number of random slices per colour. Draw records the clones for later
 * removal and the slice images for painting. Paint consumes those images, and Reset destroys the
 * clones and empties both collections, so the expected cycle is Draw, then Paint, then Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
	public class RouletteCreator : MonoBehaviour
	{		
		[SerializeField]
		GameObject _parentObject;

		[SerializeField]
		GameObject _slicedObject;
		[SerializeField]
		RectTransform _slicesParent;

		[SerializeField]
		Transform _linesParent;
		[SerializeField]
		GameObject _linePrefab;
			
		/// <summary>
		/// Slices still available to Paint; each painted slice is removed so none is coloured
		/// twice.
		/// </summary>
		List<Image> _sliceImages = new List<Image>();
		Queue<GameObject> _toDestroyObjects = new Queue<GameObject>();

		public void SetStatus(bool status)
		{
			_parentObject.SetActive(status);
		}

		/// <summary>
		/// The template itself becomes slice 0, so its fill is set before cloning and every clone
		/// inherits it. With divisions 4 the fill is 0.25 and the angle 90, and clones plus lines
		/// appear at 90, 180 and 270 degrees; no line is made at 0. Calling Draw again without
		/// Reset adds the template to the list a second time.
		/// </summary>
		public void Draw(int divisions)
		{
			Image firstImage = _slicedObject.GetComponent<Image>();
			firstImage.fillAmount = 1/(float)divisions;
			_sliceImages.Add(firstImage);

			float angle = 360 / (float)divisions;

			Queue<GameObject> sliceCircles = new Queue<GameObject>();
			Queue<GameObject> lines = new Queue<GameObject>();

			for (int i = 1; i < divisions; i++)
			{
				CreateSliceCircle(sliceCircles, angle * i);
				CreateLine(lines, angle * i);					
			}

			AddListToDestroy(sliceCircles);
			AddListToDestroy(lines);
		}

		void CreateLine(Queue<GameObject> lines, float angle)
		{
			var lineGameObject = Instantiate(_linePrefab, _linesParent);
			lineGameObject.transform.Rotate(Vector3.forward, angle);
			lines.Enqueue(lineGameObject);
		}

		void CreateSliceCircle(Queue<GameObject> sliceCircles, float angle)
		{
			var sliceCircle = Instantiate(_slicedObject, _slicesParent);
			sliceCircle.transform.Rotate(Vector3.forward, angle);
			_sliceImages.Add(sliceCircle.GetComponent<Image>());
			sliceCircles.Enqueue(sliceCircle);
		}

		void AddListToDestroy(Queue<GameObject> gameObjectsQueue)
		{
			foreach (var gameObject in gameObjectsQueue)
			{
				_toDestroyObjects.Enqueue(gameObject);
			}
		}

		/// <summary>
		/// colors and numerators are parallel lists, so numerators[i] slices get colors[i]. If
		/// their total exceeds the remaining slices, Random.Range(0, 0) returns 0 on an empty list
		/// and the indexing throws.
		/// </summary>
		public void Paint(List<Color> colors, List<int> numerators)
		{
			int colorsAmount = colors.Count;
			
			for (int i = 0; i < colorsAmount; i++)
			{
				for (int j = 0; j < numerators[i]; j++)
				{
					int randomImageIndex = Random.Range(0, _sliceImages.Count);
					_sliceImages[randomImageIndex].color = colors[i];
					_sliceImages.RemoveAt(randomImageIndex);
				}
			}
		}

		/// <summary>
		/// Destroys only the copies and clears the slice images kept for painting.
		/// </summary>
		public void Reset()
		{
			// The template slice is not in this queue, so it survives, keeping the fill amount and
			// colour it was last given.
			foreach (var gameOject in _toDestroyObjects)
			{
				Destroy(gameOject);
			}

			_toDestroyObjects.Clear();
			_sliceImages.Clear();
		}
	}
}
