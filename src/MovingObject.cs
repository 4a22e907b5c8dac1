using UnityEngine;

//на все что может двигаться когда на него действуют импульсами
public class MovingObject : MonoBehaviour
{
    private float LastHitNum;
    //доступ ко всяким функциям и переменным >>>>>>>>>>>

    //компонент рутины для работы с физическим телом
    public Rigidbody m_Rigidbody;
    bool ifImpulse;
    Vector3 ImpulseForce = Vector3.zero;
    public float ImpulseForceKoef = 0.7f;

    Vector3 velosity = Vector3.zero;

    //доступ ко всяким функциям и переменным <<<<<<<<<<<


    void Awake()
    {
        //присваиваем в начале игры нужные компоненты к переменных
        m_Rigidbody = GetComponent<Rigidbody>();
        

    }

    /// <summary>
    /// Ignores a repeat of the last attackNum, so one attack pushes only once. Only the last number
    /// is stored, so the sequence A, B, A applies all three.
    /// </summary>
    public void addImpulse(Vector3 someVec, float attackNum)
    {
        if (LastHitNum != attackNum)
        {
            LastHitNum = attackNum;
        }
        else
        {
            return;
        }

        // Scaled by 30 and applied on the next FixedUpdate. For example, (0.5,0,0) becomes an
        // impulse of (15,0,0).
        ImpulseForce = someVec*30;
        ifImpulse = true;
        
    }

    void Update()
    {
    }



    void FixedUpdate()
    {

        // Below 1 unit per second the body turns kinematic and stays so until the next impulse.
        if (Mathf.Abs(m_Rigidbody.velocity.magnitude) < 1)
        {
            m_Rigidbody.isKinematic = true;
        }

        // Speed drops to 70 percent each physics step, so 10 falls below 1 after 7 steps.
        m_Rigidbody.velocity = m_Rigidbody.velocity * ImpulseForceKoef;


        if (ifImpulse)
        {
            print("addImpulse");
            // isKinematic must be cleared before AddForce, since a kinematic body ignores forces.
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.isKinematic = false;

            m_Rigidbody.AddForce(ImpulseForce, ForceMode.Impulse);
            ifImpulse = false;
        }
    }

}
