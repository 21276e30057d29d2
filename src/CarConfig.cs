/*
 * Pushes tuning values set in the Inspector onto the SimpleCar on the same object while the game
 * runs. Start adds a VarObserver, subscribes OnValueChanged to it, and registers five fields of
 * this component plus the localPosition of the child named "COG". OnValueChanged then routes each
 * reported name to the matching SimpleCar field, a SimpleCar setter, or the Rigidbody's centre of
 * mass.
 */
using UnityEngine;

/// <summary>
/// Car config. For tunning
/// </summary>
public class CarConfig : MonoBehaviour {

    public float maxSpeed;
    public float accel;
    public float frontStiffnes;
    public float rearStiffnes;   
    public float forwardStiffnes;

    private VarObserver observer;
    private SimpleCar simpleCar;

    void Start() {
        simpleCar = GetComponent<SimpleCar>();

        observer = gameObject.AddComponent<VarObserver>();
        observer.onValueChanged += OnValueChanged;
        // These strings must match the field names exactly, spelling included, because
        // OnValueChanged compares the reported name against the same literals.
        observer.Observe<CarConfig>(this, "maxSpeed");
        observer.Observe<CarConfig>(this, "accel");
        observer.Observe<CarConfig>(this, "frontStiffnes");
        observer.Observe<CarConfig>(this, "rearStiffnes");
        observer.Observe<CarConfig>(this, "forwardStiffnes");
        observer.ObserveProperty<Transform>(gameObject.transform.Find("COG").transform, "localPosition");
    }

    void OnValueChanged(Object _obj, string _name, object _value) {
        if (_name == "maxSpeed") {
            simpleCar.topSpeed = (float)_value;
        } else if (_name == "accel") {
            simpleCar.pushForce = (float)_value;
        } else if (_name == "frontStiffnes") {
            simpleCar.setFrontStiffness((float)_value);
        } else if (_name == "rearStiffnes") {
            simpleCar.setRearStiffness((float)_value);
        } else if (_name == "forwardStiffnes") {
            simpleCar.setForwardStiffness((float)_value);
        } else if (_name == "localPosition") {
            ((Rigidbody)simpleCar.GetComponent("Rigidbody")).centerOfMass = (Vector3)_value;
        }
    }

}
