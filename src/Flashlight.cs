/*
 * Makes this light follow the main camera: each frame it jumps to the camera's position and eases
 * its rotation toward the camera's.
 */
using Data;
using UnityEngine;

public class Flashlight : MonoBehaviour
{
    private float rotationSpeed = 10;

    private GameData gameData;
    private PlayerData playerData;
    
    private Camera mainCamera;
    private Light light;
    private Vector3 target;
    private Vector3 direction;

    // Start is called before the first frame update
    void Start()
    {
        gameData = Toolbox.Instance.Get<GameData>();
        playerData = Toolbox.Instance.Get<PlayerData>();

        mainCamera = Camera.main;

        light = GetComponent<Light>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // A factor of deltaTime times 10 closes about a sixth of the angle per frame at 60 fps, so
        // the beam lags behind quick turns.
        transform.rotation = Quaternion.Slerp(transform.rotation, mainCamera.transform.rotation,Time.deltaTime * rotationSpeed);
        transform.position = mainCamera.transform.position;
    }
    
    
}
