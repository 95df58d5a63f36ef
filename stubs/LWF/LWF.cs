// Stand-in for the LWF runtime (Flash-made animations played in Unity): LWF.LWF, its root Movie,
// ColorTransform and UnityFactory. Nothing is drawn or played: a movie takes the frame it is sent to
// and its colour transform, a factory the material colours set on it, and nothing reads them back.
using UnityEngine;

namespace LWF
{
    public class LWF
    {
        public Movie rootMovie = new Movie();
    }

    public class Movie
    {
        public void GotoFrame(int frameNo) { }

        public void SetColorTransform(ColorTransform c) { }
    }

    // Colours are multiplied by the multi values, then the add values are added.
    public class ColorTransform
    {
        public ColorTransform(float multiRed, float multiGreen, float multiBlue, float multiAlpha,
            float addRed, float addGreen, float addBlue, float addAlpha)
        {
        }
    }

    public class UnityFactory
    {
        public void SetMaterialProperty(string name, Color color) { }
    }
}
