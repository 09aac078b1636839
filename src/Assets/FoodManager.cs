using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FoodManager : MonoBehaviour
{
    // Start is called before the first frame update
    public float Failtime;
    public float Animtime;
    Animator anim;
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        // Timing counts from Start: Failtime seconds pass before isAnim is set, then Animtime more
        // before isIdle.
        StartCoroutine(AnimateObject());

    }

    // 协程函数，等待一段时间，然后执行自己的动画
    private IEnumerator AnimateObject()
    {
        // 等待Failtime秒
        yield return new WaitForSeconds(Failtime);

        // 执行自己的动画
        anim.SetBool("isAnim", true);
        yield return new WaitForSeconds(Animtime);
        anim.SetBool("isIdle", true);


    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
