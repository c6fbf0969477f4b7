/*
 * Holds the coin total, shows it on the attached text mesh, and adds a life each time the total is
 * set to a nonzero multiple of 100. The instance is looked up in the scene on first use.
 */
using UnityEngine;

public class skCoinCounter : MonoBehaviour
{
    private static skCoinCounter _instance;
    
    public static skCoinCounter instance
    {
        get
        {
            if (_instance == null)
                _instance = (skCoinCounter)FindObjectOfType(typeof(skCoinCounter));
            
            return _instance;
        }
    }

    private int _coinCount;
    public int CoinCount
    {
        get { return _coinCount; }
        set 
        {
            _coinCount = value;
            counter.text = _coinCount + "";

            if (_coinCount % 100 == 0 && _coinCount != 0)
            {
                skLifeCounter.instance.LifeCount++;
            }
        }
    }


    private tk2dTextMesh counter;

    public void Start()
    {
        counter = this.transform.GetComponent<tk2dTextMesh>();
        CoinCount = 0;
        counter.text = CoinCount+"";
    }
 
}
