/*
 * Scrolls the object's main texture sideways, with its offset equal to game time times
 * scrollSpeed.
 */
using UnityEngine;

public class MoveUVTexture : MonoBehaviour {

    public float scrollSpeed = 0.05f;

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        renderer.material.mainTextureOffset = new Vector2(offset, 0);
    }
}
