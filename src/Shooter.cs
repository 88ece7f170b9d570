/*
 * Moves an object toward a target by adding two velocities each frame: a thrown velocity that
 * decays and a pull toward the end point that speeds up over time. Shoot copies the parameters and
 * starts motion after an optional delay; Update then advances the position and, on arrival, stops
 * and runs onFinished.
 */
using System;
using System.Collections;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    private ShooterPara sp;
    bool canShoot = false;
    private Vector3 currentPos;
    private Vector3 currentSpeed;

    public string shootname;

    float rTime;
    float abSpeed;
    float delaytime;
    public class ShooterPara
    {
        public GameObject go;

        public Vector3 begin;
        public Vector3 end;

        public Vector3 initspeed;
        public float speedFactor = 20;	//抛出速度
        public float reductionTime = 1.0f;	//每帧减速

        public Action onFinished;
        public float absorbBaseSpeed;
        public float absorbAcceleration;
    }

    public void Shoot(ShooterPara sp, float delay = 0)
    {
        this.sp = sp;
        currentSpeed = sp.initspeed * sp.speedFactor;
        currentPos = sp.go.transform.localPosition;
        this.rTime = sp.reductionTime;
        this.abSpeed = sp.absorbBaseSpeed;

        StartCoroutine(Begin(delay));
    }

    private IEnumerator Begin(float time)
    {
        yield return new WaitForSeconds(time);
        canShoot = true;
    }

    private void Update()
    {
        if (!canShoot)
            return;
        abSpeed += sp.absorbAcceleration * Time.deltaTime;
        Vector3 absorbSpeed = (sp.end - sp.go.transform.localPosition).normalized * abSpeed;

        rTime -= Time.deltaTime;
        if (rTime < 0)
            rTime = 0;
        // rTime falls from reductionTime to 0, and multiplying by it every frame shrinks the throw
        // toward zero; by reductionTime seconds it is gone.
        currentSpeed *= rTime;

        Vector3 move = currentSpeed + absorbSpeed;

        currentPos += move * Time.deltaTime;

        // Arrival is when the old and new positions, seen from the end point, are 90 degrees or
        // more apart, which catches reaching or passing it.
        if (Vector3.Dot((currentPos - sp.end), (sp.go.transform.localPosition - sp.end)) <= 0)
        {
            sp.go.transform.localPosition = Vector3.zero;
            canShoot = false;
            if (sp.onFinished != null)
                sp.onFinished();
        }
        else
        {
            sp.go.transform.localPosition = currentPos;
        }
    }
}
