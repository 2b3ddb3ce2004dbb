/*
 * Singleton that exposes the cube manager and the main camera, flags load completion once Start
 * has run, and spawns gold units that drop straight to y = 0 over the given seconds, then add
 * their amount to the saved gold and destroy themselves. The drop runs on scaled time, so a paused
 * game holds the gold in the air.
 */
using DG.Tweening;
using UnityEngine;

public class GameManager : DLSingleton<GameManager>
{
    public CubeManager CubeManager;

    public static Camera MainCamera { get { return Camera.main; } }

    public bool GameIsLoadCompleted { get; private set; }

    void Start()
    {
        GameIsLoadCompleted = true;
    }

    // The gold unit lands time seconds later; then amount is added to the saved gold.
    public void AddGoldUnit(uint amount, float size, Vector3 position, float time)
    {
        GameObject gold = new GameObject("GoldUnit");
        gold.transform.position = position;
        gold.transform.localScale = new Vector3(size, size, size);
        gold.transform.DOMove(new Vector3(position.x, 0, position.z), time).OnComplete(() =>
        {
            SaveData.GOLD.AddGold(amount);
            Destroy(gold);
        });
    }
}
