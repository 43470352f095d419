/*
 * Shows a non-negative count as a row of sprites in a grid, or as a text label once the count
 * exceeds MaxSpritesToDisplay. The serialized sprite stands for the first unit, and each further
 * unit is a clone kept in a queue. Passing the limit destroys the clones, and the label then shows
 * the count from there on. Start builds the initial count one unit at a time, after Awake has
 * looked up the grid.
 */
using System.Collections.Generic;
using DRARITEC.Audio;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class CatchScore : MonoBehaviour
    {
        public int InitialValue;
        
        [SerializeField]
        private UISprite _sprite;
        [SerializeField]
        private UILabel _label;
        private UIGrid _grid;
        [SerializeField]
        private UILabel _labelPrefab;
        private int _value;
        public int MaxSpritesToDisplay = 3;

        public int Value
        {
            get { return _value; }
            set
            {
                // Unchanged and negative values are dropped, so decrementing at zero leaves the
                // count at zero.
                if (value == _value || value < 0)
                {
                    return;
                }

                // Example with the limit at 3: going from 3 to 4 destroys both clones, creates the
                // label if there is none and shows 4, while the first sprite stays active.
                if (value > MaxSpritesToDisplay)
                {
                    _sprites.ForEach(sprite =>
                    {
                        if (_grid != null)
                        {
                            _grid.RemoveChild(sprite.transform);
                        }
                        Destroy(sprite.gameObject);
                    });
                    _sprites.Clear();

                    if (_label == null)
                    {
                        _label = Instantiate(_labelPrefab);
                        if (_grid != null)
                        {
                            _grid.AddChild(_label.transform);
                        }
                        _label.transform.localScale = Vector3.one;
                        _label.transform.localPosition = Vector3.zero;
                    }
                    _label.text = string.Format("{0}", value);

                    _value = value;
                    return;
                }

                // A rise adds one sprite however large it is, so the count is expected to grow one
                // unit per assignment.
                if (_value < value)
                {
                    if (value == 1)
                    {
                        _sprite.gameObject.SetActive(true);
                        _value = value;
                        return;
                    }
                    
                    var newSprite = Instantiate(_sprite);
                    _sprites.Enqueue(newSprite);
                    _grid.AddChild(newSprite.transform);
                    newSprite.transform.localScale = Vector3.one;
                }
                else if (value == 0)
                {
                    _sprite.gameObject.SetActive(false);
                }
                else if (_sprites.Count == 0)
                {
                    // The clones were destroyed past the limit, so the count stays a label.
                    _label.text = string.Format("{0}", value);
                }
                else
                {
                    // Removes the oldest clone first and plays the heart-loss sound for it.
                    var spr = _sprites.Dequeue();
                    _grid.RemoveChild(spr.transform);
                    Destroy(spr.gameObject);
                    Sound.HeartLose.Play();
                }
                _value = value;
            }
        }

        private readonly Queue<UISprite> _sprites = new Queue<UISprite>();

        public void Awake()
        {
            _grid = GetComponent<UIGrid>();
        }

        public void Start()
        {
            // Stepping one unit at a time sends each unit through the setter; assigning
            // InitialValue in one go would add at most one sprite.
            for (int i = 0; i < InitialValue; i++)
            {
                Value += 1;
            }
        }
    }
}
