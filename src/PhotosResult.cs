/*
 * On Start, fills each photo sprite with a distinct random photo. When showPhotos is called, it
 * enables each photo's TweenScale in turn, 0.15 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhotosResult : MonoBehaviour {
    [SerializeField]
    private UISprite[] _photos;

    private void Start()
    {
        List<int> images = new List<int>(_photos.Length);
        for(int i = 0; i < _photos.Length; )
        {
            // The integer Random.Range excludes 10, so values run from 1 to 9. At most nine photos
            // can therefore get distinct values; with more, the loop never ends.
            int randomValue = Random.Range(1, 10);
            if(images.Contains(randomValue))
                continue;

            _photos[i].spriteName = string.Format("PhotoHunting_Photo_{0}", randomValue);
            images.Add(randomValue);
            i++;
        }
    }

    public void showPhotos()
    {
        StartCoroutine(scalePhotos());
    }

    private IEnumerator scalePhotos()
    {
        foreach (var photo in _photos)
        {
            photo.GetComponent<TweenScale>().enabled = true;
            yield return new WaitForSeconds(0.15f);
        }
    }
}
