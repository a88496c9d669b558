// Stand-in for the game (RoR2, RoR2.ExpansionManagement, HG): bodies, masters, summons, catalogs and the run, as far as the mod uses them.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    public enum BodyIndex { }

    public enum TeamIndex { Neutral, Monster }

    public class DamageReport { }

    public interface IOnKilledServerReceiver
    {
        void OnKilledServer(DamageReport damageReport);
    }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex;
    }

    public class DeathRewards : MonoBehaviour
    {
        public uint goldReward;
    }

    public class CharacterModel : MonoBehaviour { }

    public class PrintController : MonoBehaviour
    {
        public float printTime, maxPrintHeight;
    }

    public class Inventory : MonoBehaviour
    {
        public string equipment;
    }

    public class HealthComponent : MonoBehaviour
    {
        /// <summary>
        /// In the game Suicide kills through the full damage and death path; this stub only calls
        /// OnKilledServer on receivers of this GameObject, passing an empty DamageReport, and
        /// leaves the body in place, so it can die again.
        /// </summary>
        public void Suicide()
        {
            foreach (var receiver in gameObject.GetComponents<IOnKilledServerReceiver>())
            {
                receiver.OnKilledServer(new DamageReport());
            }
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public BodyIndex bodyIndex;
        public Vector3 corePosition;
        public CharacterMaster master;

        public TeamComponent teamComponent => GetComponent<TeamComponent>();
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex;
        public CharacterBody body;

        public event System.Action<CharacterBody> onBodyStart;

        public void SpawnBody(Vector3 position)
        {
            body = Object.Instantiate(bodyPrefab).GetComponent<CharacterBody>();
            body.master = this;
            body.corePosition = position;
            body.teamComponent.teamIndex = teamIndex;
            onBodyStart?.Invoke(body);
        }
    }

    public static class MasterCatalog
    {
        public enum MasterIndex { none = -1 }

        public static readonly List<GameObject> masterPrefabs = new();

        public static GameObject GetMasterPrefab(MasterIndex masterIndex) => (uint)masterIndex < (uint)masterPrefabs.Count ? masterPrefabs[(int)masterIndex] : null;

        public static MasterIndex FindMasterIndex(string name) => (MasterIndex)masterPrefabs.FindIndex(master => master.name == name);

        public static MasterIndex FindAiMasterIndexForBody(BodyIndex bodyIndex) =>
            (MasterIndex)masterPrefabs.FindIndex(master => master.GetComponent<CharacterMaster>().bodyPrefab.GetComponent<CharacterBody>().bodyIndex == bodyIndex);
    }

    public class MasterSummon
    {
        public static event System.Action<CharacterMaster> onServerMasterSummonGlobal;

        public GameObject masterPrefab;
        public Vector3 position;
        public TeamIndex? teamIndexOverride;
        public bool useAmbientLevel, ignoreTeamMemberLimit;
        public GameObject summonerBodyObject;
        public System.Action<CharacterMaster> preSpawnSetupCallback;

        public CharacterMaster Perform()
        {
            var master = Object.Instantiate(masterPrefab).GetComponent<CharacterMaster>();
            master.teamIndex = teamIndexOverride ?? master.teamIndex;
            preSpawnSetupCallback?.Invoke(master);
            master.SpawnBody(position);
            onServerMasterSummonGlobal?.Invoke(master);
            return master;
        }
    }

    public static class Util
    {
        public static void CopyEliteStatus(GameObject from, GameObject to) => to.GetComponent<Inventory>().equipment = from.GetComponent<Inventory>().equipment;
    }

    public class Run : MonoBehaviour
    {
        public static Run instance;

        public readonly List<ExpansionManagement.ExpansionDef> enabledExpansions = new();

        void Awake() => instance = this;

        public bool IsExpansionEnabled(ExpansionManagement.ExpansionDef expansionDef) => enabledExpansions.Contains(expansionDef);
    }

    public static class RoR2Application
    {
        public static System.Action onLoad;
    }

    public class WeightedSelection<T>
    {
        readonly List<(T value, float weight)> choices;
        float totalWeight;

        public WeightedSelection(int capacity) => choices = new(capacity);

        public void AddChoice(T value, float weight)
        {
            choices.Add((value, weight));
            totalWeight += weight;
        }

        public T Evaluate(float normalizedIndex)
        {
            var point = normalizedIndex * totalWeight;
            foreach (var (value, weight) in choices)
            {
                if ((point -= weight) < 0)
                {
                    return value;
                }
            }
            return choices[^1].value;
        }
    }

    /// <summary>
    /// Unlike the game's xoroshiro128+ generator, this stub draws from System.Random seeded with
    /// the seed cast to int, so its sequences differ from the game's.
    /// </summary>
    public class Xoroshiro128Plus(ulong seed)
    {
        readonly System.Random random = new((int)seed);

        public float nextNormalizedFloat => random.Next(1 << 24) / (float)(1 << 24);

        public int RangeInt(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}

namespace RoR2.ExpansionManagement
{
    public class ExpansionDef : ScriptableObject { }

    public class ExpansionRequirementComponent : MonoBehaviour
    {
        public ExpansionDef requiredExpansion;
    }
}

namespace HG
{
    public static class CollectionPool<T, TCollection> where TCollection : ICollection<T>, new()
    {
        /// <summary>
        /// HG's pool reuses collections and takes them back when the rental is disposed; this stub
        /// makes a new collection every time and returns null.
        /// </summary>
        public static System.IDisposable RentCollection(out TCollection collection)
        {
            collection = new();
            return null;
        }
    }
}
