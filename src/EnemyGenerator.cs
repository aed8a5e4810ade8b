using UnityEngine;

public class EnemyGenerator : MonoBehaviour {

    // The live enemies; each enemy lowers it when destroyed.
    public static int enemycount;
    public GameObject enemy;
    public int maxcount = 5;

	// Makes one enemy a frame at this position while fewer than maxcount are alive.
	void Update () {
        if (enemycount < maxcount)
        {
            GameObject go = Instantiate(enemy);
            go.transform.position = transform.position;
            enemycount++;
        }
	}
}
