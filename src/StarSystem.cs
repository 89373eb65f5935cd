/*
 * Plays a star reveal. startAnimation hides all three stars, marks those beyond starCount as
 * already finished, and turns animation on. Each Update shows the first unfinished star and
 * shrinks it from scaleSize toward 1 in unscaled time. When it drops below 1 it snaps to the saved
 * scale, and the next star begins.
 */
using UnityEngine;

public class StarSystem : MonoBehaviour
{
    public float scaleSize = 3.0f;
    public float speed = 5f;

    public Transform star1;
    public Transform star2;
    public Transform star3;
    Vector3 starTempVector;
    float scaleSizeTemp;

    bool star1_animation_end = false;
    bool star2_animation_end = false;
    bool star3_animation_end = false;
    bool animationEnabled = false;

    public void startAnimation(int starCount)
    {
        reset();
        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        bool enableStar1 = starCount >= 1;
        bool enableStar2 = starCount >= 2;
        bool enableStar3 = starCount >= 3;

        star1_animation_end = !enableStar1;
        star2_animation_end = !enableStar2;
        star3_animation_end = !enableStar3;

        // reset has just set star1 to scale one, so every star finishes at Vector3.one.
        starTempVector = star1.localScale;
        scaleSizeTemp = scaleSize;

        animationEnabled = true;
    }
    public void disableAnimation()
    {
        animationEnabled = false;
    }
    public void reset()
    {
        star1.transform.localScale = Vector3.one;
        star2.transform.localScale = Vector3.one;
        star3.transform.localScale = Vector3.one;
    }
    void Update()
    {
        if (!animationEnabled) return;
        if (!star1_animation_end)
        {
            star1.gameObject.SetActive(true);
            StarScaleAnimation(ref star1, ref star1_animation_end);
        }
        else if (!star2_animation_end)
        {
            star2.gameObject.SetActive(true);
            StarScaleAnimation(ref star2, ref star2_animation_end);
        }
        else if (!star3_animation_end)
        {
            star3.gameObject.SetActive(true);
            StarScaleAnimation(ref star3, ref star3_animation_end);
        }
    }

    void StarScaleAnimation(ref Transform star, ref bool end)
    {
        // With scaleSize 3 and speed 5, a star shrinks 5 units per second and ends after about 0.4
        // seconds.
        float scaleSpeed = speed * Time.unscaledDeltaTime;
        if (scaleSizeTemp >= 1)
        {
            scaleSizeTemp -= scaleSpeed;
            star.localScale = new Vector3(scaleSizeTemp, scaleSizeTemp, scaleSizeTemp);
        }
        else
        {
            star.localScale = starTempVector;
            end = true;
            // Restoring scaleSizeTemp makes the next star start from full size.
            scaleSizeTemp = scaleSize;
        }
    }

}
