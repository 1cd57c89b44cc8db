using MovementEffects;
using TMPro;
using UnityEngine;

/// <summary>
/// Pooled block of a pile. It pops in showing its weight, loses weight to taps and shots, is
/// crushed at 0 and drops one slot whenever a block below it in its pile is removed.
/// </summary>
public class Block : MonoBehaviour
{
    public TextMeshPro weightText;
    private GameController gameC;
    private SoundController soundC;
    private int pileNumber;
    private int weight;
    private bool crushed;
    private Vector3 pileBottom;
    private Effect<Transform, float> popInEffect;

    private void Awake()
    {
        gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();

        // BuildLevelBlocks leaves a new block at scale 0; it grows to full size.
        popInEffect = new Effect<Transform, float>
        {
            Duration = 0.2f,
            RetrieveStart = (tform, last) => 0f,
            RetrieveEnd = (tform) => 1f,
            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        popInEffect.CalculatePercentDone = Extensions.Easing.Pow3Out;
    }

    private void OnSpawned()
    {
        // A reused block was crushed last time; it takes hits again.
        crushed = false;
    }

    public void SetUp(Vector3 position, int pileNumber, int blockNumber, int weight)
    {
        this.pileNumber = pileNumber;
        this.weight = weight;
        // Each slot is 0.83 higher and 0.02 nearer the camera than the one below.
        pileBottom = position - new Vector3(0f, 0.83f * blockNumber, -0.02f * blockNumber);
        transform.position = position;
        weightText.text = weight.ToString();
        Movement.Run(transform, popInEffect);
    }

    public void GotHit(int damage)
    {
        // Shots landing on the same frame as the crush must not remove the block twice.
        if (crushed)
        {
            return;
        }

        weight -= damage;
        weightText.text = weight.ToString();
        gameC.SpawnDamageIndicator(transform.position, damage);

        if (weight <= 0)
        {
            crushed = true;
            soundC.PlaySound("crush");
            gameC.RemoveBlock(gameObject, pileNumber, 1);
        }
    }

    /// <summary>
    /// RemoveBlock calls this while the removed block is still in the pile, so the slot below is
    /// one less than the index GetBlockNumber gives now.
    /// </summary>
    public void FallDown()
    {
        int slot = gameC.GetBlockNumber(gameObject) - 1;
        transform.position = pileBottom + new Vector3(0f, 0.83f * slot, -0.02f * slot);
    }
}
