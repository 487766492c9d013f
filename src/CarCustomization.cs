using UnityEngine;

/// <summary>
/// The scene's customization catalogue: wheels, colors, decals, upgrade levels and the digit images
/// that number the AI racers.
/// </summary>
public class CarCustomization : MonoBehaviour {
    public static CarCustomization I;

    public Wheel[] wheels;
    public CarColor[] colors;
    public Decal[] decals;
    public Upgrade[] upgrades;

    [Header("AI")]
    public Texture2D[] digits;

    void Awake() {
        I = this;
    }

    /// <summary>
    /// Returns -1 when no entry has the color, which the CarInfo getters read as no saved choice.
    /// </summary>
    public int GetColorIndex(Color c) {
        for (int i = 0; i < colors.Length; i++) {
            if (colors[i].color == c) return i;
        }

        return -1;
    }

    /// <summary>
    /// Places the images of the three digits side by side, from left to right, in a new texture.
    /// </summary>
    public Texture2D GetAITexture(int digit1, int digit2, int digit3) {
        int[] d = new int[3] { digit1, digit2, digit3 };
        int w = digits[0].width;
        int h = digits[0].height;

        Texture2D t = new Texture2D(w * 3, h);

        for (int i = 0; i < 3; i++) t.SetPixels(i * w, 0, w, h, digits[d[i]].GetPixels());

        t.Apply();

        return t;
    }

    [System.Serializable]
    public struct Wheel {
        public GameObject prefab;
    }

    [System.Serializable]
    public struct CarColor {
        public Color color;
    }

    [System.Serializable]
    public struct Decal {
        public Texture2D tex;
    }

    [System.Serializable]
    public struct Upgrade {
        public float topSpeedMultiplier;
        public float wheightMultiplier;
        public float accelerationMultiplier;
        public float tractionMultiplier;
        public float steerHelperMultiplier;

        public GameObject chassis;
    }
}
