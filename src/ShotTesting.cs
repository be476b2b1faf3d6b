/*
 * While Q is held, this spawns a bullet child every frame and activates it from this position
 * toward the target.
 */
using UnityEngine;
using SceneMain.Prefabs;
using SceneMain.Components;

public class ShotTesting : MonoBehaviour
{
    public GameObject bulletPrefab;
    public AimComponent target;

    void Update()
    {
        if (Input.GetKey(KeyCode.Q))
        {
            Instantiate(bulletPrefab, transform).GetComponent<BulletPrefab>().Activate(transform.position, target, 0f);
        }
    }
}
