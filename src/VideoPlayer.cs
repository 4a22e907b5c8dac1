/*
 * Plays a flipbook of textures. Start loads every asset in the Resources folder imageFolderName.
 * If MakeTexture is set, Update swaps the renderer's main texture to the next one every
 * PictureRateInSeconds (1/24 s when Film is set), wrapping to the first when loop is on.
 */
using System.Collections;
using UnityEngine;

public class VideoPlayer : MonoBehaviour
{

    public bool MakeTexture;
    public bool loop;
    public bool Film = true;
    public float PictureRateInSeconds = 1f;
    public int counter;
    public float nextPic;

    public string imageFolderName = string.Empty;

    ArrayList pictures = new ArrayList();

    private Renderer _renderer;

    void Start()
    {
        _renderer = GetComponent<Renderer>();
        if (Film) PictureRateInSeconds = 1f / 24f;
        Object[] imageFiles = Resources.LoadAll(imageFolderName);
        for (int i = 0; i < imageFiles.Length; i++)
        {
            pictures.Add(imageFiles[i]);
        }
    }
    void Update()
    {
        if (Time.time > nextPic)
        {
            nextPic = Time.time + PictureRateInSeconds;
            if (MakeTexture && counter < pictures.Count) _renderer.material.mainTexture = (Texture)pictures[counter];
            counter++;
        }
        // Without loop, counter keeps growing past the count and the texture stays on the last
        // frame.
        if (counter >= pictures.Count && loop) counter = 0;
    }
}
