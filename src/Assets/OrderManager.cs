/*
 * Builds a random order as a stack of layer prefabs and returns it as digits, bottom layer first.
 * def_getOrder calls def_build_order, which destroys the previous stack, places one random layer
 * per point and caps it with the last prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderManager : MonoBehaviour
{
    public GameObject[] points;
    public GameObject[] cengs;
    public static OrderManager Instance;
    private List<GameObject> orderList = new List<GameObject>();
    private string orderNum = "";
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void def_build_order(int minDigits, int maxDigits)
    {
        // 销毁所有已生成的对象
        for (int i = 0; i < orderList.Count; i++)
        {
            Destroy(orderList[i]);
        }
        orderNum = "";
        // Int Random.Range excludes its max, so callers pass one above the largest layer count
        // they want.
        int cengNum = Random.Range(minDigits, maxDigits);
        Debug.Log("总层数：" + cengNum.ToString());
        for (int i = 0; i < cengNum; i++)
        {
            //进行层级生成
            int num = Random.Range(0, cengs.Length - 1);
            // Each pick lies in 0..cengs.Length-2, which leaves the last prefab for the top piece.
            orderNum += num.ToString();
            GameObject ceng = Instantiate(cengs[num], points[i].transform.position, Quaternion.identity);
            ceng.GetComponent<Renderer>().sortingOrder = i + 10;
            orderList.Add(ceng);
        }
        // The top piece goes on the point just above the last layer, and sortingOrder 999 draws it
        // over every layer.
        GameObject topBun = Instantiate(cengs[cengs.Length - 1], points[cengNum].transform.position, Quaternion.identity);
        topBun.GetComponent<Renderer>().sortingOrder = 999;
        orderList.Add(topBun);
    }

    public string def_getOrder(int minDigits, int maxDigits)
    {
        def_build_order(minDigits, maxDigits);
        return orderNum;
    }
}
