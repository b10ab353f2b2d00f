/*
 * Applies a randomly chosen weather and a start/end lighting pair to the current map, then blends
 * the scene colours between that pair as waves advance. initialize must run first: it rolls
 * weather and time, loads both lighting rows, sets the rain and snow effects, and captures or
 * swaps the materials that map's objects use. change_color then reads the current wave number and
 * tweens each captured material and the global ambient and fog settings toward a point partway
 * between cur_data and next_data. Materials that initialize leaves null are skipped by
 * change_color, so each map animates only the surfaces it registered.
 */
using UnityEngine;
using DG.Tweening;

public class CStageLightingManager: CSubManager
{    
    /// <summary>
    /// Lighting row for the rolled map, weather and time step; it is the blend's starting point at
    /// the first wave.
    /// </summary>
    public RefLighting cur_data;
    /// <summary>
    /// Same map and weather one time step later; it is the row the blend moves toward as waves
    /// advance.
    /// </summary>
    public RefLighting next_data;

    /// <summary>
    /// Material handles that change_color tweens; a null handle means the current map has no such
    /// surface and its tweens are skipped.
    /// </summary>
    public Material ref_ground_mat;    
    public Material ref_prop_mat;    
    public Material ref_sky_mat;    
    public Material ref_star_mat;    
    public Material ref_cloud_mat;

    private int current_idx = 0;
    
    /// <summary>
    /// Weather particle objects, built once under this transform and then only toggled per weather
    /// roll.
    /// </summary>
    public GameObject ef_rain;
    
    public GameObject ef_snow;
    
    public override void initialize()
    {
        Debug.Log("stage - initialize");
        int map_id = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.map_idx;
        // Weather roll: 75% chance of 1, otherwise Random.Range(2, 4) with its exclusive upper
        // bound gives 2 or 3, each about 12.5%.
        int weather_type = UnityEngine.Random.Range(0, 100) < 75 ? 1 : UnityEngine.Random.Range(2, 4);
        // Time step 0 to 5, so next_data below asks for step 1 to 6.
        int time_type = UnityEngine.Random.Range(0, 6);
        
        cur_data = RefLighting.get_lighting_data(map_id, weather_type , time_type);
        next_data = RefLighting.get_lighting_data(map_id, weather_type, time_type + 1);
        
        // Created only when unassigned, so calling initialize again reuses the existing effect
        // objects instead of stacking copies.
        if(ef_rain == null)
        {
            ef_rain = Instantiate(Resources.Load<GameObject>("prefab/effect/ef_env_rain"), transform);
        }
        
        if(ef_snow == null)
        {
            ef_snow = Instantiate(Resources.Load<GameObject>("prefab/effect/ef_env_snow"), transform);
        }
        
        // Cleared first so handles captured for a previous map don't survive into a map that
        // doesn't set them; map ids other than 1 to 4 leave every handle null and keep the effects
        // as they were.
        ref_ground_mat = null;
        ref_prop_mat = null;
        ref_sky_mat = null;
        ref_star_mat = null;
        ref_cloud_mat = null;

        if (map_id == 1)
        {
            // Reading MeshRenderer.material yields that renderer's own material instance, so later
            // tweens change only this object and not the shared asset.
            ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material;
            ref_prop_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Prop).GetComponent<MeshRenderer>().material;

            if (weather_type == 1)
            {
                ef_rain.SetActive(false);
                ef_snow.SetActive(false);
            }
                
            else if (weather_type == 2)
            {
                ef_rain.SetActive(true);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 3)
            {
                ef_rain.SetActive(false);
                ef_snow.SetActive(true);
            }
        }
        else if (map_id == 2)
        {
            ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material;
            ref_prop_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Prop).GetComponent<MeshRenderer>().material;

            if (weather_type == 1)
            {
                // The Ground_Rain object is shown only for weather 2 on this map; weathers 1 and 3
                // hide it.
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(false);
                // On map 2 the weather's fresh material copies replace the captured ones, so the
                // references held for tweening are the ones the renderers draw with.
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_ground"));
                ref_prop_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Prop).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_prop"));
                ef_rain.SetActive(false);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 2)
            {
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(true);
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_ground"));
                ref_prop_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Prop).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_prop"));
                ef_rain.SetActive(true);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 3)
            {
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(false);
                // Snow uses separate ground and prop materials; rain and clear share the plain
                // ones and differ only by Ground_Rain and the particle effects.
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_ground_snow"));
                ref_prop_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Prop).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_forest_prop_snow"));
                ef_rain.SetActive(false);
                ef_snow.SetActive(true);
            }
        }
        else if (map_id == 3)
        {
            // This map also registers sky, star and cloud materials, so change_color drives their
            // shader properties too.
            ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material;
            ref_sky_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Sky).GetComponent<MeshRenderer>().material;
            ref_star_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Star).GetComponent<MeshRenderer>().material;
            ref_cloud_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Cloud).GetComponent<MeshRenderer>().material;

            if (weather_type == 1)
            {
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(false);
                // Only the ground material is swapped here; sky, star and cloud keep the instances
                // captured just above.
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_desert_ground"));
                ef_rain.SetActive(false);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 2)
            {
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(true);
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_desert_ground"));
                ef_rain.SetActive(true);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 3)
            {
                CEnvironment.Instance.get_object(CEnvironment.Type.Ground_Rain).SetActive(false);
                ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material = Instantiate(Resources.Load<Material>("imsi/bg_map_desert_ground_snow"));
                ef_rain.SetActive(false);
                ef_snow.SetActive(true);
            }
        }
        else if (map_id == 4)
        {
            // This map registers ground and sky only; prop, star and cloud stay null and are never
            // tweened for it.
            ref_ground_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Ground).GetComponent<MeshRenderer>().material;
            ref_sky_mat = CEnvironment.Instance.get_object(CEnvironment.Type.Sky).GetComponent<MeshRenderer>().material;

            if (weather_type == 1)
            {
                ef_rain.SetActive(false);
                ef_snow.SetActive(false);
            }
            else if (weather_type == 2)
            {
                ef_rain.SetActive(true);
                ef_snow.SetActive(false);                
            }
            else if (weather_type == 3)
            {
                ef_rain.SetActive(false);
                ef_snow.SetActive(true);                
            }
        }
    }

    public void change_color()
    {
        // Zero-based wave index: wave 1 gives 0, so the first wave's targets equal cur_data
        // exactly.
        var wave_num = CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.get_current_wave_num() - 1;
            
        float interval = 1f;
        int cur = current_idx;
        int next = current_idx + 1;

        if (CSingletonMonobehaviour<CTableManager>.Instance.lighting.Count <= next)
            next = 0;


        // Guards calls made before initialize has loaded both rows, or when a lookup found
        // nothing.
        if (cur_data == null || next_data == null)
        {
            Debug.Log("[CStageLightingManager] cur_data or next_data is null!!!!");
            return;
        }
        
        // Each target is cur - (cur - next) * 0.2 * wave_num, a linear step of one fifth per wave:
        // at wave 3 the factor is 0.4, so a cur channel of 1.0 and a next of 0.5 yields 0.8.
        var _ground_color = cur_data.ground_color - (cur_data.ground_color - next_data.ground_color) * (0.2f * wave_num);
        var _ground_emissive = cur_data.ground_emissive - (cur_data.ground_emissive - next_data.ground_emissive) * (0.2f * wave_num);
        var _prop_color = cur_data.prop_color - (cur_data.prop_color - next_data.prop_color) * (0.2f * wave_num);
        var _prop_emissive = cur_data.prop_emissive - (cur_data.prop_emissive - next_data.prop_emissive) * (0.2f * wave_num);
        var _ambient_color = cur_data.ambient_color - (cur_data.ambient_color - next_data.ambient_color) * (0.2f * wave_num);
        
        var _cloud_color = cur_data.cloud_color - (cur_data.cloud_color - next_data.cloud_color) * (0.2f * wave_num);
        
        var _fog_color = cur_data.fog_color - (cur_data.fog_color - next_data.fog_color) * (0.2f * wave_num);
        // Fog distances blend the same way as the colours, so fog start and end move a fifth of
        // the way per wave.
        var _fog_start = cur_data.fog_start - (cur_data.fog_start - next_data.fog_start) * (0.2f * wave_num);
        var _fog_end = cur_data.fog_end - (cur_data.fog_end - next_data.fog_end) * (0.2f * wave_num);

        var _sky_color1 = cur_data.sky_color1 - (cur_data.sky_color1 - next_data.sky_color1) * (0.2f * wave_num);
        var _sky_color2 = cur_data.sky_color2 - (cur_data.sky_color2 - next_data.sky_color2) * (0.2f * wave_num);
        // Sky ratio is a float blend feeding the sky shader's _Ratio property below.
        var _sky_ratio = cur_data.sky_ratio - (cur_data.sky_ratio - next_data.sky_ratio) * (0.2f * wave_num);
        
        var _star_diffuse = cur_data.star_diffuse - (cur_data.star_diffuse - next_data.star_diffuse) * (0.2f * wave_num);
            
        // Each tween reads the material's present value as its start and reaches the target over
        // one second, so a blend begins from wherever the previous one left the colour.
        if (ref_ground_mat != null)
        {
            DOTween.To(() => ref_ground_mat.color,              x => ref_ground_mat.color = x,                                      _ground_color,     interval);
            DOTween.To(() => ref_ground_mat.GetColor("_EmissionColor"),   x => ref_ground_mat.SetColor("_EmissionColor", x),     _ground_emissive,        interval);
        }
        if (ref_prop_mat != null)
        {
            DOTween.To(() => ref_prop_mat.color,                x => ref_prop_mat.color = x,                                        _prop_color,       interval);
            DOTween.To(() => ref_prop_mat.GetColor("_EmissionColor"),     x => ref_prop_mat.SetColor("_EmissionColor", x),      _prop_emissive,          interval);
        }
        if (ref_cloud_mat != null)
        {
            // Clouds take only a tint colour target, from the cloud_color blend computed above.
            DOTween.To(() => ref_cloud_mat.GetColor("_TintColor"),      x => ref_cloud_mat.SetColor("_TintColor", x),                       _cloud_color,      interval);
        }
        if (ref_sky_mat != null)
        {
            DOTween.To(() => ref_sky_mat.GetColor("_TopColor"),         x => ref_sky_mat.SetColor("_TopColor", x),                          _sky_color1,       interval);
            DOTween.To(() => ref_sky_mat.GetColor("_BottomColor"),      x => ref_sky_mat.SetColor("_BottomColor", x),                       _sky_color2,       interval);
            DOTween.To(() => ref_sky_mat.GetFloat("_Ratio"),         x => ref_sky_mat.SetFloat("_Ratio", x),                             _sky_ratio,        interval);
        }
        if (ref_star_mat != null)
        {
            // Star brightness is driven through a float property rather than a colour.
            DOTween.To(() => ref_star_mat.GetFloat("_DiffuseBoost"),    x => ref_star_mat.SetFloat("_DiffuseBoost", x),                     _star_diffuse,     interval);
        }
        // Ambient and fog live in the global RenderSettings, so these four tweens run on every map
        // whatever materials were captured.
        DOTween.To(() => RenderSettings.ambientLight,           x => RenderSettings.ambientLight = x,                               _ambient_color,    interval);   
        DOTween.To(() => RenderSettings.fogColor,               x => RenderSettings.fogColor = x,                                   _fog_color,        interval);
        DOTween.To(() => RenderSettings.fogStartDistance,       x => RenderSettings.fogStartDistance = x,                           _fog_start,        interval);
        DOTween.To(() => RenderSettings.fogEndDistance,         x => RenderSettings.fogEndDistance = x,                             _fog_end,          interval);
    }
}
