// Stand-in for the LWF runtime (Flash-made animations played in Unity): LWF.LWF, its root Movie,
// ColorTransform and UnityFactory. Nothing is drawn or played: a movie keeps the frame it was sent to
// and its colour transform, a factory the material colours set on it.
using System.Collections.Generic;
using UnityEngine;

namespace LWF
{
    public class LWF
    {
        public Movie rootMovie = new Movie();
    }

    public class Movie
    {
        int currentFrame;
        ColorTransform colorTransform;

        public void GotoFrame(int frameNo) { currentFrame = frameNo; }

        public void SetColorTransform(ColorTransform c) { colorTransform = c; }
    }

    // Colours are multiplied by the multi values, then the add values are added.
    public class ColorTransform
    {
        readonly float multiRed, multiGreen, multiBlue, multiAlpha;
        readonly float addRed, addGreen, addBlue, addAlpha;

        public ColorTransform(float multiRed, float multiGreen, float multiBlue, float multiAlpha,
            float addRed, float addGreen, float addBlue, float addAlpha)
        {
            this.multiRed = multiRed;
            this.multiGreen = multiGreen;
            this.multiBlue = multiBlue;
            this.multiAlpha = multiAlpha;
            this.addRed = addRed;
            this.addGreen = addGreen;
            this.addBlue = addBlue;
            this.addAlpha = addAlpha;
        }
    }

    public class UnityFactory
    {
        readonly Dictionary<string, Color> materialColors = new Dictionary<string, Color>();

        public void SetMaterialProperty(string name, Color color) { materialColors[name] = color; }
    }
}
