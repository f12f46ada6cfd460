/*
 * Water splash particles. Play spawns 20 EffectInfo objects at one x,z, each launched upward at a
 * random speed in a random horizontal direction. Every Update applies gravity and bounces them off
 * y 0, keeping 70% of their speed. Each particle is removed after its fifth bounce, and Kill
 * destroys whatever remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectInfo
{
	public EFFECTS effectType;
	public GameObject effectGO;
	public Vector3 dirInfo;
	public float ySpeed;
	public float hSpeed;
	public int bounce;
	public bool dead;
	
	public EffectInfo(EFFECTS _effectType, float _x, float _z)
	{
		effectType = _effectType;
		effectGO = GoFactorys.CreateEffect(effectType, _x,_z);
		
		Util.SetYPosition(effectGO, -effectGO.transform.localScale.y *0.5f);
		
		float angle = Random.Range(0,2*Mathf.PI);
		
		// The x and z parts form a unit direction on the ground plane, scaled by hSpeed, which can
		// be negative. The y part of 1 passes ySpeed through unchanged.
		dirInfo = new Vector3(Mathf.Cos(angle), 1f, Mathf.Sin(angle));
		ySpeed = Random.Range(6.7f, 9f);
		hSpeed = Random.Range (-1f, 1f);
		bounce =0;
		dead = false;
	}
	
	public void Update()
	{
		Vector3 pos = effectGO.transform.position;
		
		// Gravity is 20 per second squared, so a starting ySpeed of 8 turns downward after 0.4
		// seconds.
		ySpeed -= Time.deltaTime *20f;
		pos.y += dirInfo.y*ySpeed * Time.deltaTime;
		pos.x += dirInfo.x*hSpeed * Time.deltaTime;
		pos.z += dirInfo.z*hSpeed * Time.deltaTime;
		
		if(pos.y <0)
		{
			bounce ++;
			ySpeed = Mathf.Abs(ySpeed) *0.7f;
			hSpeed *=0.7f;
			pos.y = 0;
			
			if(bounce > 4)
			{
				dead = true;
			}
		}
		effectGO.transform.position = pos;
		
		
	}
	
	public void Destroy()
	{
		GoFactorys.DestroyEffects(effectType, effectGO);
	}
	
	public bool IsDead()
	{
		return dead;
	}
}

public class WaterEffect
{
	public List<EffectInfo> effectInfos = new List<EffectInfo>();
	public void Play(Vector3 _pos)
	{
		for(int  i=0; i<20; i++)
		{
			effectInfos.Add(new EffectInfo(EFFECTS.WATER, _pos.x, _pos.z));
		}
	}
	
	public void Update()
	{
		for(int i=0; i<effectInfos.Count; i++)
		{
			effectInfos[i].Update();
			
			if(effectInfos[i].IsDead())
			{
				effectInfos[i].Destroy();
				// The post-decrement steps i back so the element that shifts into this slot is not
				// skipped.
				effectInfos.RemoveAt(i --);
			}
		}
	}
	
	public void Kill()
	{
		for(int i=0; i<effectInfos.Count; i++)
		{
			effectInfos[i].Destroy();
			effectInfos.RemoveAt(i --);
		}
	}
}
