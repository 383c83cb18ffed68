/*
 * The camera orbits the origin on a sphere whose radius is the distance field, always looking at
 * the centre. Awake registers it as SceneLoader.Cmgr and places it far away on the negative z
 * axis. MoveToCity switches to the near radius and either jumps there or tweens there, with
 * is_moving true until the tween ends. ZoomOut keeps the current direction and moves out to the
 * far radius. Both methods refresh the city labels once the camera is at rest.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The globe camera (tag MainCamera): it looks at the globe's centre from a distance, moves over a
/// city, zooms out, and puts the city labels on the company's cities that face it. Touches on the
/// globe reach PlanetManager.TouchCity.
/// </summary>
public class CameraManager3D : MonoBehaviour, ICameraManager
{
    /// <summary>
    /// Both values are radii measured from the globe's centre: the near one is used over a city,
    /// the far one after zooming out.
    /// </summary>
    public float distanceNear = 2.2f;
    public float distanceFar = 4.0f;
    public float moveSeconds = 0.5f;

    private bool is_moving;
    private float distance;

    private void Awake()
    {
        SceneLoader.Cmgr = this;
        distance = distanceFar;
        transform.position = new Vector3(0f, 0f, -distance);
        transform.LookAt(Vector3.zero);
    }

    public void SetIsMoving(bool is_moving)
    {
        this.is_moving = is_moving;
    }

    public bool GetIsMoving()
    {
        return is_moving;
    }

    public void ZoomOut()
    {
        distance = distanceFar;
        // Only the radius changes here; normalizing keeps the camera's direction from the centre.
        transform.position = transform.position.normalized * distance;
        transform.LookAt(Vector3.zero);
        SetCityLabel();
    }

    public void MoveToCity(int city_idx, bool animate)
    {
        distance = distanceNear;
        Vector3 target = SceneLoader.Mmgr.GetCityPosition(city_idx).normalized * distance;
        if (!animate)
        {
            transform.position = target;
            transform.LookAt(Vector3.zero);
            SetCityLabel();
            return;
        }
        is_moving = true;
        Vector3 from = transform.position;
        // The tween drives t from 0 to 1 over moveSeconds; Slerp followed by renormalizing keeps
        // the camera on the sphere throughout instead of cutting through it.
        DOTween.To(() => 0f, t =>
        {
            transform.position = Vector3.Slerp(from, target, t).normalized * distance;
            transform.LookAt(Vector3.zero);
        }, 1f, moveSeconds).OnComplete(() =>
        {
            // The labels are placed only when the camera stops, not on every frame of the move.
            is_moving = false;
            SetCityLabel();
        });
    }

    /// <summary>Labels the company's cities (where it holds slots) on the side facing the camera.</summary>
    public void SetCityLabel()
    {
        MapManager3D map = SceneLoader.Mmgr as MapManager3D;
        Global gl = SceneLoader.gl;
        if (map == null || map.labels == null || gl == null)
        {
            return;
        }
        int used = 0;
        // When IsGamePlaying is false the loop never runs, so the second loop hides every label.
        for (int i = 0; i < Global.CityNum && used < map.labels.Length && gl.IsGamePlaying; i++)
        {
            Vector3 pos = map.GetCityPosition(i);
            // A dot product of 0 or less means the city lies on the half of the globe facing away
            // from the camera, since both vectors are measured from the centre.
            if (gl.City[i].exist == 0 || gl.UserAirport[gl.CompanyIndex, i].owned_slot <= 0 || Vector3.Dot(pos, transform.position) <= 0f)
            {
                continue;
            }
            // Labels are handed out in city-index order, so when more cities qualify than there
            // are labels, the later cities get none.
            LabelPointer label = map.labels[used++];
            label.gameObject.SetActive(true);
            label.rectTr.position = pos;
            label.cityName.text = gl.City[i].name;
            label.airportSlot.text = string.Format("{0}/{1}", gl.UserAirport[gl.CompanyIndex, i].used_slot, gl.UserAirport[gl.CompanyIndex, i].owned_slot);
        }
        // Labels left over from an earlier call are hidden here.
        for (int i = used; i < map.labels.Length; i++)
        {
            map.labels[i].gameObject.SetActive(false);
        }
    }
}
