/*
 * Drives a surface-versus-perimeter display. One sprite is shown on two images, each tinted with a
 * color from its own palette, with no color repeating until that palette is used up. The exposed
 * colors let callers compare against the surface and perimeter tints. SurfaceElement groups the
 * serialized sprites and objects for each figure.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
  public class SurfaceComparer : MonoBehaviour
  {
    [SerializeField]
    private GameObject _surfaceComparerContainer;
    [SerializeField]
    private Image _surfaceImage;
    [SerializeField]
    private Image _truckImage;
    [SerializeField]
    private Color[] _surfaceColors;
    [SerializeField]
    private Color[] _perimeterColors;
    [SerializeField] 
    private Sprite[] _planarFigureSprites;
    [SerializeField] 
    private SurfaceElement[] _surfaceElements;

    public Sprite[] PlanarFigureSprites => _planarFigureSprites;
    public SurfaceElement[] SurfaceElements => _surfaceElements;
    public Color PerimeterColor => _truckImage.color;
    public Color SurfaceColor => _surfaceImage.color;

    private HashSet<int> _selectedSurfaceColors = new HashSet<int>();
    private HashSet<int> _selectedPerimeterColors = new HashSet<int>();

    public void SetStatus(bool status) =>
      _surfaceComparerContainer.SetActive(status);

    public void SetSprites(Sprite sprite)
    {
      _surfaceImage.sprite = sprite;
      _truckImage.sprite = sprite;
      
      SetRandomColor(_surfaceImage, _surfaceColors, _selectedSurfaceColors);
      SetRandomColor(_truckImage, _perimeterColors, _selectedPerimeterColors);
    }

    private void SetRandomColor(Image image, Color[] colors, HashSet<int> selected)
    {
      int randomColor = UnrepetitiveRandom(colors.Length, selected);
      image.color = colors[randomColor];
    }

    /// <summary>
    /// Returns an index in 0..max-1 not in selected. When the pick is the last unused index, the
    /// set is cleared before adding it, so the next cycle starts with only that index blocked; e.g.
    /// max 3 picks 1, 0, then 2, and the set becomes {2}, so 2 cannot repeat next.
    /// </summary>
    private int UnrepetitiveRandom(int max, HashSet<int> selected)
    {
      int index;

      if (selected.Count >= max)
        selected.Clear();

      do
      {
        index = Random.Range(0, max);
      } while (selected.Contains(index));
            
      if(selected.Count == max-1)
        selected.Clear();
            
      selected.Add(index);
      return index;
    }

    public void SetSurfaceElementSprite(Sprite sprite)
    {
      // Shows the given sprite alone on the truck image and hides the surface image.
      _truckImage.sprite = sprite;
      _surfaceImage.enabled = false;
    }
    
    [System.Serializable]
    public struct SurfaceElement
    {
      [SerializeField] 
      private Sprite _full;
      [SerializeField] 
      private GameObject _surface;
      [SerializeField] 
      private Sprite _nonSurface1;
      [SerializeField] 
      private GameObject _nonSurface2;

      public Sprite Full => _full;
      public GameObject Surface => _surface;
      public Sprite NonSurface1 => _nonSurface1;
      public GameObject NonSurface2 => _nonSurface2;
    }
  }
}
