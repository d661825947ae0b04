/*
 * During seasons 0 and 2, spawns and recycles clones of obj and sweeps a shadow. Every 0.2 to 5.1
 * seconds it clones obj under Room at this spawner's local position, until 21 clones exist. After
 * that it moves the clone whose index heads the static flowerlistCount queue back to the spawner.
 * Other seasons clear the queue. Init stores Room, ShadowPoint and this object in static fields,
 * so the last instance to initialize owns them.
 */
using System.Collections.Generic;
using UnityEngine;
using RoomUnit;

public class SeasonGenericPoint : UnitComponent, IUnitAction
{
    public static List<int> flowerlistCount = new List<int>();

    public GameObject obj;

    public static GameObject Room;
    public static GameObject ShadowPoint;
    public static GameObject seasonGenericPoint;

    public List<GameObject> flowerlist = new List<GameObject>();

    float time;

    int flowerlistCountName;

    public override void Init(UnitManager manager)
    {
        base.Init(manager);

        // Room is this object's grandparent, and clones are parented to it.
        Room = transform.parent.parent.gameObject;

        ShadowPoint = GameObject.Find("ShadowPoint(Clone)");
        seasonGenericPoint = gameObject;
    }

    bool isMovingLeft = true;

    public void UnitUpdate()
    {
        if (Season.season == 0 || Season.season == 2)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                // Each instance makes 21 clones, then only recycles, and only when an index is
                // queued.
                if (flowerlist.Count < 21)
                {
                    OnInstance();
                }
                else
                {
                    if (flowerlistCount.Count > 0)
                    {
                        // The queued number is used as a list index, which matches the clone names
                        // set in OnInstance.
                        flowerlist[flowerlistCount[0]].transform.localPosition = transform.localPosition;

                        OnRandomTime();

                        flowerlistCount.RemoveAt(0);
                    }
                }
            }

            //阴影移动
            if (gameObject.transform.localPosition.x > -5.5f && isMovingLeft)
            {
                // Moves at 1 unit per second left until x passes -5.5, then right until it passes
                // -0.5, pinning y to 8 and z to 0, so each 5 unit sweep takes about 5 seconds.
                transform.localPosition = new Vector3(gameObject.transform.localPosition.x - 1f * Time.deltaTime, 8, 0);
            }
            else if (gameObject.transform.localPosition.x < -5.5f)
            {
                isMovingLeft = false;
            }
            if (gameObject.transform.localPosition.x < -0.5f && !isMovingLeft)
            {
                transform.localPosition = new Vector3(gameObject.transform.localPosition.x + 1f * Time.deltaTime, 8, 0);
            }
            else if (gameObject.transform.localPosition.x > -0.5f)
            {
                isMovingLeft = true;
            }


            // ShadowPoint copies only this spawner's x.
            ShadowPoint.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, ShadowPoint.transform.localPosition.y, ShadowPoint.transform.localPosition.z);
        }
        else
        {
            if (flowerlistCount.Count > 0)
            {
                flowerlistCount.Clear();
            }
        }
    }

    void OnInstance()
    {
        OnRandomTime();

        GameObject flower = Instantiate(obj, transform.localPosition, transform.rotation);
        // Passing false keeps the spawner's local coordinates as the clone's local position under
        // Room.
        flower.gameObject.transform.SetParent(Room.transform, false);

        flower.name = flowerlistCountName.ToString();
        flowerlistCountName += 1;
        flowerlist.Add(flower);
    }

    void OnRandomTime()
    {
        // The float overload of Random.Range includes both ends, so waits run from 0.2 to 5.1
        // seconds.
        time = Random.Range(0.2f, 5.1f);
    }
}
