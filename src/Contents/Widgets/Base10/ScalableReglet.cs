/*
 * A rod made of 1 to 10 coloured cells that can be lengthened, shortened, rotated and snapped end
 * to end onto one other rod at a time. Generate rebuilds the cells and resizes the rect and
 * collider, while trigger contacts remember the last rod touched. When a drag ends, that rod
 * becomes a join partner, and the rods are animated together with mutual links in _joinedReglets.
 * Starting a new drag breaks those links. ShowDemo places a translucent, non-interactive preview
 * copy joined to this rod.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Base10
{
    public class ScalableReglet : Reglet
    {
        [SerializeField] Image _regletImage;        
        [SerializeField] RectTransform _panel;

        private BoxCollider2D _collider;

        /// <summary>
        /// The cell images, in layout order; their count is the rod's value after Generate.
        /// </summary>
        [SerializeField] List<Image> _composingReglets = new List<Image>();
        private ScalableReglet _lastCollision;
        private bool _isBeingDestroyed;

        /// <summary>
        /// Up to two join partners. Links are kept on both sides: AddJoinReglet writes each rod
        /// into the other's first free slot, and UnJoinReglet clears both.
        /// </summary>
        [SerializeField] ScalableReglet[] _joinedReglets = new ScalableReglet[2];

        /// <summary>
        /// The two ends another rod can snap to; JoinReglet picks the nearer one.
        /// </summary>
        [SerializeField] Transform[] _joinPoints;

        private GameObject _demo;
        private bool _isDemo;

        /// <summary>
        /// A rod of n cells uses entry n - 1. Entry 10 has alpha 120 and is used for every cell of
        /// a demo rod.
        /// </summary>
        static Color32[] _regletColors = new Color32[11]
        {
            new Color32(255, 255, 255, 255),
            new Color32(240, 083, 072, 255),
            new Color32(139, 198, 062, 255),
            new Color32(195, 131, 184, 255),
            new Color32(228, 195, 065, 255),
            new Color32(090, 154, 081, 255),
            new Color32(108, 109, 112, 255),
            new Color32(166, 117, 081, 255),
            new Color32(104, 147, 205, 255),
            new Color32(248, 157, 072, 255),
            new Color32(255, 255, 255, 120),
        };

        public bool EmitEvents { get => _emitEvents; set => _emitEvents = value; }
        public ScalableReglet[] JoinedReglets { get => _joinedReglets; }

        /// <summary>
        /// Wires a drag end to a join attempt and a drag start to unjoining. It calls Start so
        /// _draggable is also set by the base code.
        /// </summary>
        private void Awake()
        {
            _collider = GetComponent<BoxCollider2D>();
            _draggable = GetComponent<DraggableGameObject>();
            _draggable.OnDragEndEvent += CheckCollision;
            _draggable.OnDragStartEvent += (GameObject g) =>
            {
                UnJoinReglet();
            };
            GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            Start();
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Adds or removes cells until there are nValue. Removal takes the oldest cells from the
        /// front of the list. It then recolours every cell, stores the value and re-lays the rod
        /// out.
        /// </summary>
        private void Generate(int nValue)
        {
            var cellDifference = _composingReglets == null ? nValue : nValue - _composingReglets.Count;
            if (cellDifference >= 0)
            {
                for (int i = 0; i < cellDifference; i++)
                {
                    Image cellImage = Instantiate(_regletImage, transform);
                    _composingReglets.Add(cellImage);
                }
            }
            else
            {
                for (int i = 0; i < -cellDifference; i++)
                {
                    Destroy(_composingReglets[i].gameObject);
                }
                for (int i = 0; i < -cellDifference; i++)
                    _composingReglets.RemoveAt(0);
            }

            // The colour depends on the total count: going from 3 to 4 cells recolours all four
            // with entry 3.
            for (int i = 0; i < nValue; i++)
            {
                _composingReglets[i].color = _regletColors[!_isDemo ? nValue - 1 : 10];
            }
            _value = nValue;
            PositionateReglets();
        }

        /// <summary>
        /// Centres the cells on the rod's pivot and resizes the RectTransform and BoxCollider2D to
        /// fit the cell count.
        /// </summary>
        private void PositionateReglets()
        {
            // With cell width w: 3 cells give groups 1 and rest 0, so the cells sit at -w, 0 and
            // w. 4 cells give rest -w/2 and a start of -1.5w, so they sit at -1.5w, -0.5w, 0.5w
            // and 1.5w.
            int groups = _composingReglets.Count / 2;
            float rest = _composingReglets.Count % 2 == 0 ? - _regletImage.rectTransform.sizeDelta.x / 2 : 0;
            float cellPosition = -(_regletImage.rectTransform.sizeDelta.x * groups + rest);

            // An odd multiple of 90 degrees on the x Euler angle lays the cells along x; otherwise
            // they are stacked along y.
            int rot = Mathf.RoundToInt(transform.localEulerAngles.x);

            bool vert = false;
            var rt = GetComponent<RectTransform>();
            Vector3 sizeD = rt.sizeDelta;

            if ((rot / 90) % 2 != 0)
            {
                vert = true;
                sizeD.x = _composingReglets.Count * _regletImage.rectTransform.sizeDelta.x;
                sizeD.y = _regletImage.rectTransform.sizeDelta.y;
            }
            else
            {
                sizeD.y = _composingReglets.Count * _regletImage.rectTransform.sizeDelta.y;
                sizeD.x = _regletImage.rectTransform.sizeDelta.x;
            }

            rt.sizeDelta = sizeD;
            _collider.size = sizeD;

            for (int i = 0; i < _composingReglets.Count; i++)
            {
                Vector3 pos = _composingReglets[i].rectTransform.anchoredPosition3D;
                if (vert)
                    pos.x = cellPosition;
                else
                    pos.y = cellPosition;

                _composingReglets[i].rectTransform.anchoredPosition3D = pos;
                // Steps by the cell width in both layouts.
                cellPosition += _regletImage.rectTransform.sizeDelta.x;
            }

            UpdatePanelPosition();
        }

        /// <summary>
        /// Joins only when the dragged rod and the rod it last touched each have a free slot.
        /// </summary>
        private void CheckCollision(GameObject g)
        {
            if (!_isBeingDestroyed && _lastCollision != null)
            {
                if (_joinedReglets[0] == null || _joinedReglets[1] == null)
                {
                    if (_lastCollision._joinedReglets[0] == null || _lastCollision._joinedReglets[1] == null)
                        StartCoroutine(JoinReglet(_lastCollision));
                }
            }
        }

        

        private void AddJoinReglet(ScalableReglet reglet)
        {            
            if (_joinedReglets[0] == null)
                _joinedReglets[0] = reglet;
            else if (_joinedReglets[1] == null)
                _joinedReglets[1] = reglet;

            if (reglet._joinedReglets[0] == null)
                reglet._joinedReglets[0] = this;
            else if (reglet._joinedReglets[1] == null)
                reglet._joinedReglets[1] = this;
        }

        /// <summary>
        /// First removes this rod from each partner's slots, then clears its own, so neither side
        /// keeps a one-way link.
        /// </summary>
        private void UnJoinReglet()
        {
            if (_joinedReglets[0] != null && _joinedReglets[0]._joinedReglets[0] == this)
            {
                _joinedReglets[0]._joinedReglets[0] = null;
            }
            else if (_joinedReglets[0] != null && _joinedReglets[0]._joinedReglets[1] == this)
            {
                _joinedReglets[0]._joinedReglets[1] = null;
            }

            if (_joinedReglets[1] != null && _joinedReglets[1]._joinedReglets[0] == this)
            {
                _joinedReglets[1]._joinedReglets[0] = null;
            }
            else if(_joinedReglets[1] != null && _joinedReglets[1]._joinedReglets[1] == this)
            {
                _joinedReglets[1]._joinedReglets[1] = null;
            }

            _joinedReglets[0] = null;
            _joinedReglets[1] = null;
        }

        /// <summary>
        /// The demo copy skips AddJoinReglet, so it takes up no join slot. Calling ShowDemo again
        /// destroys the previous copy at once before cloning.
        /// </summary>
        public void ShowDemo(int n)
        {
            if (_demo != null)
                DestroyImmediate(_demo);
            var demoReglet = Instantiate(gameObject, transform);
            _demo = demoReglet;
            ScalableReglet r = demoReglet.GetComponent<ScalableReglet>();
            r._collider.enabled = false;
            r.GetComponent<DraggableGameObject>().IsDragEnabled = false;
            r._isDemo = true;
            r.Type = Types.Reglet2;
            r._emitEvents = false;
            r.Generate(n);
            r._selectedImage.SetActive(false);
            r._panel.gameObject.SetActive(false);
            // With t = 0 the animation loop never runs, so the demo snaps straight to its target.
            StartCoroutine(r.JoinReglet(this, 0));
        }

        /// <summary>
        /// Aligns both rods and moves this one over t seconds of unscaled time next to the nearer
        /// join point of otherReglet. It then places both value panels for the final orientation.
        /// </summary>
        private System.Collections.IEnumerator JoinReglet(ScalableReglet otherReglet, float t = 1)
        {
            if (!_isDemo)
                AddJoinReglet(otherReglet);

            bool isVertical = false;
            // A z angle of 0 or 180 resets both rods to upright; 90 or 270 sets both to -90. Any
            // other angle leaves rotations alone and uses the horizontal branch.
            if(transform.localRotation.eulerAngles.z == 0 || transform.localRotation.eulerAngles.z == 180)
            {
                otherReglet.transform.rotation = Quaternion.Euler(0, 0, 0);
                transform.rotation = Quaternion.Euler(0, 0, 0);
                isVertical = true;
            }
            else if(transform.localRotation.eulerAngles.z == 90 || transform.localRotation.eulerAngles.z == 270)
            {
                otherReglet.transform.localRotation = Quaternion.Euler(0, 0, -90);
                transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            float initT = 0;
            // Squared distances choose the nearer join point. The offset then adds 0.12 plus half
            // the rod's scaled height divided by 100, moving up or right from point 0 and down or
            // left from point 1.
            Vector3 targetPosition = (transform.position - otherReglet._joinPoints[0].position).sqrMagnitude <= (transform.position - otherReglet._joinPoints[1].position).sqrMagnitude ? otherReglet._joinPoints[0].position : otherReglet._joinPoints[1].position;
            if (isVertical)
            {
                if (targetPosition == otherReglet._joinPoints[0].position)
                    targetPosition.y +=  0.12f + GetComponent<RectTransform>().sizeDelta.y * (GetComponent<RectTransform>().transform.localScale.x / 2) / 100;
                else
                    targetPosition.y -= 0.12f + GetComponent<RectTransform>().sizeDelta.y * (GetComponent<RectTransform>().transform.localScale.x / 2) / 100; ;
            }
            else 
            {
                if (targetPosition == otherReglet._joinPoints[0].position)
                    targetPosition.x += 0.12f + GetComponent <RectTransform>().sizeDelta.y *(GetComponent <RectTransform>().transform.localScale.x / 2) / 100;
                else
                    targetPosition.x -= 0.12f + GetComponent<RectTransform>().sizeDelta.y * (GetComponent<RectTransform>().transform.localScale.x / 2) / 100;
            }

            while(initT < t)
            {
                // Each frame lerps from the current position by initT / t, closing a growing share
                // of what is left. The assignment after the loop makes the final position exact.
                transform.position = Vector3.Lerp(transform.position, targetPosition, initT / t);
                initT += Time.unscaledDeltaTime;
                yield return null;
            }

            transform.position = targetPosition;

            if (isVertical)
            {
                // _value / 2 is integer division. With 5 cells, cell width w and height h, panelY
                // = 2w + 2h + w/2.
                float panelY = Mathf.RoundToInt(_value / 2) * _regletImage.rectTransform.sizeDelta.x + _regletImage.rectTransform.sizeDelta.y *2 + (_value % 2 == 0 ? 0 : _regletImage.rectTransform.sizeDelta.x / 2);
                _panel.anchoredPosition = new Vector2(0, panelY);
                panelY = Mathf.RoundToInt(otherReglet._value / 2) * otherReglet._regletImage.rectTransform.sizeDelta.x + otherReglet._regletImage.rectTransform.sizeDelta.y * 2 + (otherReglet._value % 2 == 0 ? 0 : otherReglet._regletImage.rectTransform.sizeDelta.x / 2);
                otherReglet._panel.anchoredPosition = new Vector2(0, panelY);

                _panel.rotation = Quaternion.Euler(0, 0, -90);
                otherReglet._panel.rotation = Quaternion.Euler(0, 0, -90);
            }
            else
            {
                _panel.localRotation = Quaternion.Euler(0, 0, 0);
                otherReglet._panel.localRotation = Quaternion.Euler(0, 0, 0);

                _panel.anchoredPosition = new Vector2(-100, 0);
                otherReglet._panel.anchoredPosition = new Vector2(-100, 0);
            }

            yield break;
        }

        /// <summary>
        /// Only ScalableReglet contacts are remembered; the newest one replaces any earlier one.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            ScalableReglet r = collision.gameObject.GetComponent<ScalableReglet>();
            if (r != null)
            {
                _lastCollision = r;
            }
        }

        /// <summary>
        /// Cleared only when the rod leaving is the one remembered, so leaving an older contact
        /// keeps the newer one.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (_lastCollision != null && _lastCollision.gameObject == collision.gameObject)
            {
                _lastCollision = null;
            }
        }

        /// <summary>
        /// Any demo preview is removed before the rod grows by one cell.
        /// </summary>
        public void AddReglet()
        {
            if(_demo != null)
            {
                Destroy(_demo);
                _demo = null;
            }
            Generate(_value + 1);
        }

        public void SubstractReglet()
        {
            // A rod of 1 is not reduced, since 0 has no colour entry.
            if (_value <= 1)
                return;
            if (_demo != null)
            {
                Destroy(_demo);
                _demo = null;
            }
            Generate(_value - 1);
        }

        /// <summary>
        /// Places the panel by its own z angle: left of the rod at 0, right at 180, and below or
        /// above the cells at 90 or 270, using the same formula as JoinReglet. Other angles leave
        /// the panel where it is.
        /// </summary>
        private void UpdatePanelPosition()
        {
            if(_panel.localEulerAngles.z == 0)
                _panel.anchoredPosition = new Vector2(-100, 0);
            else if (_panel.localEulerAngles.z == 90)
            {
                float panelY = -Mathf.RoundToInt(_value / 2) * _regletImage.rectTransform.sizeDelta.x - _regletImage.rectTransform.sizeDelta.y * 2 - (_value % 2 == 0 ? 0 : _regletImage.rectTransform.sizeDelta.x / 2);
                _panel.anchoredPosition = new Vector2(0, panelY);
            }
            else if(_panel.localEulerAngles.z == 180)
                _panel.anchoredPosition = new Vector2(100, 0);
            else if(_panel.localEulerAngles.z == 270)
            {
                float panelY = Mathf.RoundToInt(_value / 2) * _regletImage.rectTransform.sizeDelta.x + _regletImage.rectTransform.sizeDelta.y * 2 + (_value % 2 == 0 ? 0 : _regletImage.rectTransform.sizeDelta.x / 2);
                _panel.anchoredPosition = new Vector2(0, panelY);
            }
        }

        /// <summary>
        /// Each rotation turns the panel a further 90 degrees, then moves it to match.
        /// </summary>
        public override void OnRegletIsRotated()
        {
            _panel.Rotate(new Vector3(0, 0, 90));
            UpdatePanelPosition();
            base.OnRegletIsRotated();
            Debug.Log(_panel.localEulerAngles);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Demo copies never select. A real rod shows its panel only while it is selected.
        /// </summary>
        protected override void OnSelect()
        {
            if (_isDemo)
                return;
            base.OnSelect();
            _panel.gameObject.SetActive(true);
        }

        protected override void OnDeselect(bool propagateEvent = true)
        {
            if (_isDemo)
                return;
            _panel.gameObject.SetActive(false);
            base.OnDeselect(propagateEvent);
        }
    }
}
