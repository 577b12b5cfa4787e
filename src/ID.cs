/*
 * Keeps a unit's faction and localized names and, for units with a generator, a camouflage score
 * recomputed every second. Start schedules UpdateStats every second and CheckTerrain every five
 * seconds. It takes gen from a Character or, for the Player, from MapAgent. Initiate waits one
 * second, forces the player faction where a Player component exists, and registers the unit with
 * its faction.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ID : MonoBehaviour {
	public FactionIndex factionIndex;
	public Faction faction;
	public string[] names;
	public Transform head;
	public Transform eye;

	public int camouflage;

	public int firingNoise;
	public int movingNoise;
	public int stanceCamouflage;
	public int terrainCamouflage;
	public int camouflageScore;
	public int weatherCamouflage;
	public float speed;
	
	public int level;

	public string itsName;
	public int discovered;
	public Transform mapIcon;
	public int mapIconCD;

	private NPCGen gen;

	public void Start(){
		if(level<1)
			level=1;

		StartCoroutine(Initiate());
		InvokeRepeating("UpdateStats", 1, 1);
		InvokeRepeating("CheckTerrain", 5, 5);
		if(eye)
			eye.gameObject.layer=9;

		if(!head)
			head=transform;

		if(GetComponent(typeof(Character)))
			gen=((Character)GetComponent(typeof(Character))).gen;
		else if(GetComponent(typeof(Player)))
			gen=MapAgent.code.gen;
	}

	public IEnumerator Initiate(){
		yield return new WaitForSeconds(1);
		
		if(GetComponent(typeof(Player)))
			factionIndex=FactionIndex.player;

		SetFaction(factionIndex);
	}

	public string GetName(){
		// Empty names are overwritten with the object's name. The entry at the current language
		// index is then returned, or the object's name when the array is shorter.
		for(int i=0; i<names.Length; i++){
			if(names[i]==string.Empty)
				names[i]=transform.name;
		}

		string retVal=null;

		if(names.Length>UISettings.code.language)
			retVal=names[UISettings.code.language];
		else
			retVal=transform.name;
		
		return retVal;
	}

	public virtual void SetFaction(FactionIndex _factionIndex){
		factionIndex=_factionIndex;

		// FactionIndex none keeps whatever faction is already assigned.
		if(factionIndex!=FactionIndex.none)
			faction=Global.code.GetFactionByIndex(factionIndex);

		if(faction)
			faction.units.AddItemDifferentObject(transform);
	}

	public void CheckTerrain(){
		if(GetComponent(typeof(Player)) && Terrain.activeTerrain){
			Terrain terrain=Terrain.activeTerrain;
			TerrainData terrainData = terrain.terrainData;
			
			TreeInstance[] trees=terrain.terrainData.treeInstances;
			TreeInstance closestTree;
			
			// With no tree painted, the closest tree is infinitely far and gives no bonus.
			float closestTreeDist = Mathf.Infinity;
			
			foreach(TreeInstance tree in trees){
				Vector3 treePos=Vector3.Scale(tree.position, terrainData.size)+terrain.transform.position;
				float dist=Vector3.Distance(transform.position, treePos);
				if(dist<closestTreeDist){
					closestTreeDist=dist;
					closestTree=tree;
				}
			}
			
			// Trees closer than five units give a bonus: a distance of 2.3 gives (int)2.7 = 2,
			// times 25 = 50, while at 4.5 the cast gives 0 and no bonus.
			terrainCamouflage=(int)(5-closestTreeDist);
			if(terrainCamouflage>0)
				terrainCamouflage*=25;
			else
				terrainCamouflage=0;
			terrainCamouflage+=(int)TerrainControl.code.terrainCamoFactor;

			trees=null;
		}
	}

	public void ChangeStance(int stance){
		if(discovered==0){
			if(stance==1)
				stanceCamouflage=100;
			else if(stance==2)
				stanceCamouflage=250;
			else if(stance==0)
				stanceCamouflage=0;
		}
		else{
			// While discovered, stances 1 and 2 give 80 and 160 instead of 100 and 250.
			if(stance==1)
				stanceCamouflage=80;
			else if(stance==2)
				stanceCamouflage=160;
			else if(stance==0)
				stanceCamouflage=0;
		}
	}

	public void Discovered(){
		// UpdateStats counts this down by one per second, so detection lasts about ten seconds.
		discovered=10;
	}

	public void SetSpeed(float _speed){
		speed=_speed;
	}

	public void UpdateStats(){
		if(gen){
		if(discovered>0)
			discovered--;

		if(GetComponent(typeof(UnityEngine.AI.NavMeshAgent)))
			speed=((UnityEngine.AI.NavMeshAgent)GetComponent(typeof(UnityEngine.AI.NavMeshAgent))).velocity.magnitude;

			movingNoise=(int)(speed*15);

		if(mapIcon && factionIndex != FactionIndex.player){
			// Non-player map icons are destroyed once mapIconCD has counted down to zero, one step
			// per second.
			if(mapIconCD>0)
				mapIconCD--;
			else if(mapIcon.tag!="D")
				Destroy(mapIcon.gameObject);
		}

		if(firingNoise>600)
			firingNoise=600;
		
		weatherCamouflage=(int)((150) * (1-Global.code.sunLight.intensity));
		
		if(weatherCamouflage<0)
			weatherCamouflage=0;
		
		// Firing noise, capped at 600, decays faster while undiscovered: with deltaTime 0.02, 600
		// falls to 552 undiscovered or 582 discovered.
		if(discovered==0)
			firingNoise=(int)Mathf.Lerp(firingNoise, 0, Time.deltaTime*4f);
		else
			firingNoise=(int)Mathf.Lerp(firingNoise, 0, Time.deltaTime*1.5f);

		camouflageScore=weatherCamouflage+terrainCamouflage+stanceCamouflage+camouflage-firingNoise-movingNoise+gen.camouflage;

		// Agility scales the sum: a score of 200 with agility 5 becomes 200 + 200 * 0.2 = 240.
		camouflageScore=(int)(camouflageScore + camouflageScore * (gen.agility*1f/25) );
		}
	}

	public bool GetIsEnemy(){
		return false;
	}
		
	public bool IsFriendly(Transform target){
		// Friendly means the target has an ID whose faction is the same as this one's.
		if (!target || !(ID)target.GetComponent(typeof(ID)) || ((ID)target.GetComponent(typeof(ID))).faction != faction) {
			return false;
		}
		return true;
	}
	
}
