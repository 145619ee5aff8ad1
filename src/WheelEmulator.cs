/*
 * Physical simulation of a prize wheel. Awake adds eight small circle colliders around the wheel,
 * one every 45 degrees, as pegs, and each physics step turns the clicker joint to follow its base.
 * Run spins the wheel up with torque to maxVelocity and coasts for two to three seconds. It then
 * restores drag and clicker mass and waits until both wheel and clicker have settled before
 * calling the stop callback.
 */
using System.Collections;
using UnityEngine;

public class WheelEmulator : MonoBehaviour {

    public float acceleration = 2f; //how fast wheel gets it's speed
    public float maxVelocity = 180; //degrees per second
    public float drag = 1f;

    public Transform clickerBase, clickerJoint;
    public float clickerStopMass = 0.5f;

    Rigidbody2D wheelRb, jointRb;

    SimpleCommand stopCallback;
    Transform wheel;

	void Awake () {

        wheel = transform.Find("Wheel");

        wheelRb = wheel.GetComponent<Rigidbody2D>();
        jointRb = clickerJoint.GetComponent<Rigidbody2D>();

        float length = 1f;

        //creating little cogs to make wheel rotate and have kind of collider
        for (int angle = 0; angle < 360; angle += 45)
        {

            var cog = new GameObject("Cog");

            cog.transform.SetParent(wheel, false);

            float angleInRad = Mathf.Deg2Rad * angle;
            // Sin for x and Cos for y put angle 0 straight up and go clockwise; for example, 90
            // degrees lands at (1, 0).
            Vector2 spawnDir = new Vector2(Mathf.Sin(angleInRad), Mathf.Cos(angleInRad));

            spawnDir *= length;

            cog.transform.rotation = Quaternion.Euler(0f, 0f, -angle);
            cog.transform.localPosition = spawnDir;

            var collider = cog.AddComponent<CircleCollider2D>();
            collider.radius = 0.07f;
        }

        wheelRb.rotation = 22.5f; //so that sector of the wheel`s color is under clicker at the begining
    }

   
    void FixedUpdate () {

        Vector3 clickerDir = clickerBase.position - clickerJoint.position;
        float angleDif = -Vector2.SignedAngle(clickerDir, clickerJoint.up);

        clickerJoint.Rotate(clickerJoint.forward, angleDif);

    }

    public void Run(SimpleCommand stopCallback)
    {
        this.stopCallback = stopCallback;
        StartCoroutine(RotateCoroutine());
    }

    IEnumerator RotateCoroutine()
    {

        var fixedWaiter = new WaitForFixedUpdate();

        yield return fixedWaiter;

        wheelRb.angularDrag = 0f;
        // Zero drag and a massless clicker keep the clicker from braking the wheel while it spins
        // up.
        jointRb.mass = 0f;

        while(Mathf.Abs(wheelRb.angularVelocity) < maxVelocity)
        {
            // In 2D physics positive torque turns counterclockwise, so the negative torque spins
            // the wheel clockwise.
            wheelRb.AddTorque(-acceleration);
            yield return fixedWaiter;
        }

        yield return new WaitForSeconds(Random.Range(2f,3f));

        yield return fixedWaiter;
        wheelRb.angularDrag = drag;
        jointRb.mass = clickerStopMass;

        // float.Epsilon is the smallest positive float, so the loop waits until both the speed and
        // the clicker angle have reached effectively zero.
        while(Mathf.Abs(wheelRb.angularVelocity) > float.Epsilon || Mathf.Abs(ClickerAngle) > float.Epsilon)
        {
            yield return fixedWaiter;
        }

        wheelRb.angularVelocity = 0f;

        if(stopCallback != null)
        {
            stopCallback();
            stopCallback = null;     //to clear memory
        }
    }

    public float WheelAngle
    {
        get
        {
            return wheel.rotation.eulerAngles.z;
        }
    }

    public float ClickerAngle
    {

        get
        {
            Vector3 dir = clickerJoint.position - clickerBase.position;
            return Vector2.SignedAngle(Vector2.down, dir);
        }
    }

}
