/*
 * Runs a looping day-night cycle. A 0..1 timer grows by one every dayDurationInSeconds and is read
 * as an hour from 0 to 24. That hour chooses or blends the background, light, sun material and
 * ambient colours over night, dawn, day and dusk thresholds. The same timer moves the object
 * around an ellipse about centerOffset and aims the directional light from the sun to the main
 * camera. Last, the sun is turned to face the camera and held at a fixed distance from it. Start
 * caches the camera and the shared material that Update uses.
 */
using UnityEngine;

public class S_Sun : MonoBehaviour
{
    public static S_Sun instance;

    public SpriteRenderer backgroundSky;
    public Light directionalLight;

    [Header("Colors")]
    [Header("Background colors")]
    public Color daytimeColor;

    public Color nighttimeColor;
    public Color dawnColor;
    public Color duskColor;
    [Header("Light colors")]
    public Color daytimeLightColor;

    public Color nighttimeLightColor;
    public Color dawnLightColor;
    public Color duskLightColor;
    [Header("Ambient colors")]
    public Color daytimeAmbientColor;

    public Color nighttimeAmbientColor;
    public Color dawnAmbientColor;
    public Color duskAmbientColor;
    [Header("Material colors")]
    [ColorUsage(false, true, 0f, 20f, 0f, 20f)]
    public Color daytimeSunColor;
    [ColorUsage(false, true, 0f, 20f, 0f, 20f)]
    public Color nighttimeSunColor;
    [ColorUsage(false, true, 0f, 20f, 0f, 20f)]
    public Color dawnSunColor;
    [ColorUsage(false, true, 0f, 20f, 0f, 20f)]
    public Color duskSunColor;

    [Header("Daytime Tresholds")]
    public float dawnTime = 6;
    public float dayTime = 8;
    public float duskTime = 18;
    public float nightTime = 20;

    [Header("Cycle")]
    public float startTime;
    public float dayDurationInSeconds;
    public float xAxisTravel;
    public float yAxisTravel;
    public Vector3 centerOffset;

    public bool rotateDirectionalLight = true;

    public float fixedDistanceFromCamera = 1000f;

    private float daytime;
    private float value;

    private float timer;

    Transform mainCam;
    Material sunMat;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        mainCam = Camera.main.transform;
        sunMat = GetComponent<MeshRenderer>().sharedMaterial;

        // startTime is in hours, so dividing by 24 gives the timer fraction; for example, 6
        // becomes 0.25.
        timer = startTime / 24;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime / dayDurationInSeconds;

        // The timer is reset to 0 rather than reduced by 1, so the overshoot from that frame is
        // dropped.
        if (timer >= 1)
        {
            timer = 0;
        }

        daytime = timer * 24;

        Color backgroundColor = daytimeColor;
        Color lightColor = daytimeLightColor;
        Color sunColor = daytimeSunColor;
        Color ambientColor = daytimeAmbientColor;

        // With the default thresholds this is full night before 6 and after 20. Each transition
        // between two phases is split at its midpoint into two half-length blends.
        if (daytime < dawnTime || daytime > nightTime)
        {
            value = 0;
            backgroundColor = nighttimeColor;
            lightColor = nighttimeLightColor;
            sunColor = nighttimeSunColor;
            ambientColor = nighttimeAmbientColor;
        }
        else if (daytime < dayTime)
        {
            if (daytime < dawnTime + (dayTime - dawnTime) / 2)
            {
                 // value runs from 0 to 1 over the first half of dawn. With the defaults, hour 6.5
                 // gives (6.5 - 6) / 1 = 0.5, halfway from night to dawn.
                 value = (daytime - dawnTime) / ((dayTime - dawnTime) / 2); 

                backgroundColor = Color.Lerp(nighttimeColor, dawnColor, value);
                lightColor = Color.Lerp(nighttimeLightColor, dawnLightColor, value);
                sunColor = Color.Lerp(nighttimeSunColor, dawnSunColor, value);
                ambientColor = Color.Lerp(nighttimeAmbientColor, dawnAmbientColor, value);
            }
            else
            {
                // The same blend over the second half. With the defaults, hour 7.5 gives (7.5 - 1
                // - 6) / 1 = 0.5, halfway from dawn to day.
                value = (daytime - (dayTime -dawnTime) /2 - dawnTime) / ((dayTime - dawnTime) / 2); 

                backgroundColor = Color.Lerp(dawnColor, daytimeColor, value);
                lightColor = Color.Lerp(dawnLightColor, daytimeLightColor, value);
                sunColor = Color.Lerp(dawnSunColor, daytimeSunColor, value);
                ambientColor = Color.Lerp(dawnAmbientColor, daytimeAmbientColor, value);
            }
        }
        else if (daytime < duskTime)
        {
            value = 0;
            backgroundColor = daytimeColor;
            lightColor = daytimeLightColor;
            sunColor = daytimeSunColor;
            ambientColor = daytimeAmbientColor;
        }
        else if (daytime < nightTime)
        {
            if (daytime < (nightTime - duskTime) / 2 + duskTime)
            {
                // With the defaults, hour 18.5 gives (18.5 - 18) / 1 = 0.5, halfway from day to
                // dusk. Hour 19.5 in the branch below gives 0.5 from dusk to night.
                value = (daytime - duskTime) / ((nightTime - duskTime) / 2);

                backgroundColor = Color.Lerp(daytimeColor, duskColor, value);
                lightColor = Color.Lerp(daytimeLightColor, duskLightColor, value);
                sunColor = Color.Lerp(daytimeSunColor, duskSunColor, value);
                ambientColor = Color.Lerp(daytimeAmbientColor, duskAmbientColor, value);
            }
            else
            {
                value = (daytime - (nightTime - duskTime) / 2 - duskTime) / ((nightTime - duskTime) / 2);

                backgroundColor = Color.Lerp(duskColor, nighttimeColor, value);
                lightColor = Color.Lerp(duskLightColor, nighttimeLightColor, value);
                sunColor = Color.Lerp(duskSunColor, nighttimeSunColor, value);
                ambientColor = Color.Lerp(duskAmbientColor, nighttimeAmbientColor, value);
            }
        }

        RenderSettings.fogColor = backgroundSky.color = backgroundColor;
        RenderSettings.ambientLight = ambientColor;
        directionalLight.color = lightColor;
        // sharedMaterial is the material asset itself, so every renderer that uses it changes
        // colour too.
        sunMat.color = sunColor;

        // The angle is (timer + 0.75)·2π. Midnight (timer 0) gives 1.5π, the bottom point (0,
        // -yAxisTravel). Noon (0.5) gives the top point (0, yAxisTravel), and timer 0.25 gives
        // (xAxisTravel, 0).
        transform.localPosition = new Vector3(xAxisTravel * Mathf.Cos((timer + 0.75f) * 2 * Mathf.PI), yAxisTravel * Mathf.Sin((timer + 0.75f) * 2 * Mathf.PI), 0) + centerOffset;
        
        if(rotateDirectionalLight)
            directionalLight.transform.rotation = Quaternion.LookRotation(mainCam.position - transform.position);
        else
        {
            // When full rotation is off, only the yaw toward the camera is taken, and the light's
            // own pitch and roll are kept.
            var rot = Quaternion.LookRotation(mainCam.position - transform.position);
            directionalLight.transform.rotation = Quaternion.Euler(directionalLight.transform.eulerAngles.x, rot.eulerAngles.y, directionalLight.transform.eulerAngles.z);
        }

        transform.LookAt(mainCam);
        // The sun is pushed along the same camera-to-sun ray, so the facing set by LookAt stays
        // correct after the move.
        transform.position = mainCam.position + (transform.position - mainCam.position).normalized * fixedDistanceFromCamera;
    }
}
