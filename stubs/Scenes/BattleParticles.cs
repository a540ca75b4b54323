/*
 * Stand-in for the projectile and effect prefabs under Resources/Prefabs/Particles: arrows, magic,
 * bombs, stones and lasers that fly under their bodies and strike through their trigger boxes
 * (tagged "Particle", on the layer of their side), the princess's and heroes' spells, the items,
 * and the plain effects, with blank art. Spells that sweep the whole field (Mjolnir, the laser
 * blast) are as tall as the field.
 */
using System;
using UnityEngine;

internal static partial class Prefabs
{
	/// <summary>
	/// Builds each projectile, spell, item and effect in code rather than loading a prefab file,
	/// registering one builder per path under Prefabs/ (so Character/Arrow is loaded as
	/// Prefabs/Particles/Character/Arrow), and the builder makes a new object on each call. Shot
	/// gives a projectile the Particle tag, a body with the given gravity and a trigger box of the
	/// given size. Each loop copies its name into n so every builder keeps its own name rather than
	/// the loop variable.
	/// </summary>
	private static void RegisterParticles()
	{
		string[] magic = { "MageAttack", "FireMageAttack", "WaterMageAttack", "FireWizardAttack", "IceWizardAttack" };
		foreach (string name in magic) {
			string n = name;
			Register("Particles/Character/" + n, () => {
				GameObject go = Shot<MagicAttack>(n, Battle.Attack, 0, 0.4f, 0.3f, true);
				string hit = n.StartsWith("Fire") ? "suara tembakan api kena musuh" : n.StartsWith("Water") ? "suara water mage kena musuh" : null;
				if (hit != null) {
					go.GetComponent<MagicAttack>().hitSFX = SoundManager.LoadSFX(hit);
				}
				return go;
			});
		}
		Register("Particles/Character/Arrow", () => Shot<Arrow>("Arrow", Battle.Attack, 1, 0.3f, 0.1f));
		Register("Particles/Character/Laser", () => Shot<Laser>("Laser", Battle.Attack, 0, 0.3f, 0.1f, true));
		Register("Particles/Character/PrincessAttack", () => Shot<PrincessAttack>("PrincessAttack", Battle.Attack, 0, 0.4f, 0.3f, true));
		Register("Particles/Character/PrincessMeteor", () => Shot<Meteor>("PrincessMeteor", Battle.Attack, 1, 0.6f, 0.6f, true));
		Register("Particles/TakoMeteor", () => {
			GameObject go = Shot<Meteor>("TakoMeteor", Battle.Attack, 1, 0.6f, 0.6f, true);
			go.GetComponent<Meteor>().takoMeteor = true;
			return go;
		});
		Register("Particles/Character/PrincessMjolnir", () => Shot<Mjolnir>("PrincessMjolnir", Battle.Attack, 0, 1, 6));
		Register("Particles/Character/FireWizardSpecial", () => Shot<LionDance>("FireWizardSpecial", Battle.Attack, 0, 0.6f, 0.6f));
		Register("Particles/Character/AxeBlast", () => Shot<AxeBlast>("AxeBlast", Battle.Attack, 0, 0.6f, 0.8f));
		Register("Particles/Character/LaserBlast", () => Shot<LaserBlast>("LaserBlast", Battle.Attack, 0, 1, 6));
		Register("Particles/Character/FlyingSword", () => Shot<ThrowingAttack>("FlyingSword", Battle.Attack, 0, 0.6f, 0.3f));
		Register("Particles/Character/SwordQuake", () => Shot<ThroughAttack>("SwordQuake", Battle.Attack, 0, 0.5f, 0.8f));
		Register("Particles/Character/LaserArrow", () => Shot<ThroughAttack>("LaserArrow", Battle.Attack, 0, 0.8f, 0.3f));
		Register("Particles/Character/Bomb", () => Shot<Bomb>("Bomb", Battle.Attack, 1, 0.6f, 0.6f, true));
		Register("Particles/Character/IceWizardSpecial", () => {
			GameObject go = Battle.Anim("IceWizardSpecial", null, 0, 0, Battle.Building);
			go.tag = "Tower";
			Battle.Body(go, 1);
			Battle.Box(go, 0, 0.5f, 0.6f, 2);
			go.AddComponent<IceWall>();
			return go;
		});
		Register("Particles/Character/ArrowRain", () => {
			GameObject go = Battle.Obj("ArrowRain", null, 0, 0, Battle.Attack);
			for (int i = 0; i < 7; i++) {
				Shot<Arrow>("Arrow", Battle.Attack, 1, 0.3f, 0.1f).transform.parent = go.transform;
				go.transform.GetChild(i).localPosition = new Vector3(0.5f * i - 1.5f, 0.3f * (i % 3), 0);
			}
			go.AddComponent<ArrowRain>();
			return go;
		});
		Register("Particles/Character/ArrowRainStart", () => {
			GameObject go = Battle.Art("ArrowRainStart", null, 0, 0, Battle.UI);
			Battle.Body(go, 1);
			return go;
		});
		Register("Particles/Enemy/Arrow", () => Shot<ArrowEnemy>("EnemyArrow", Battle.EnemyAttack, 1, 0.3f, 0.1f));
		Register("Particles/Enemy/DarkFire", () => Shot<MagicAttack>("DarkFire", Battle.EnemyAttack, 0, 0.4f, 0.3f, true));
		Register("Particles/Enemy/Stone", () => Shot<Stone>("Stone", Battle.EnemyAttack, 1, 0.4f, 0.4f, true));
		Register("Particles/Enemy/DarkMjolnir", () => Shot<ThroughAttack>("DarkMjolnir", Battle.EnemyAttack, 0, 1, 6));
		Register("Particles/Item/Dynamite", () => Shot<Dynamite>("Dynamite", Battle.Attack, 1, 1.5f, 1.5f, true));
		Register("Particles/Item/Snowman", () => {
			GameObject go = Shot<Snowman>("Snowman", Battle.Attack, 1, 0.8f, 0.8f, true);
			Battle.Anim("Effect", go.transform);
			return go;
		});
		Register("Particles/Character/FireSpecialHit", () => Effect<FireSpecialHit>("FireSpecialHit"));
		Register("Particles/DropCrystal", () => {
			GameObject go = Battle.Art("DropCrystal", null, 0, 0, Battle.UI);
			Battle.Text("Amount", go.transform, 0.4f, 0);
			go.AddComponent<DropCrystal>();
			return go;
		});
		foreach (string name in new string[] { "Character/WindBlast", "Character/PrincessHeal", "Character/GlobalAnimation", "Enemy/EnemyGlobalAnimation", "SpecialSphere", "SpecialSkillFX" }) {
			string n = name;
			Register("Particles/" + n, () => Battle.Anim(n.Substring(n.IndexOf('/') + 1), null, 0, 0, Battle.UI));
		}
	}

	/// <summary>A projectile: a trigger box on its side's layer, and a body with that gravity.</summary>
	private static GameObject Shot<T>(string name, int layer, float gravity, float w, float h, bool animated = false) where T : Component
	{
		GameObject go = animated ? Battle.Anim(name, null, 0, 0, layer) : Battle.Art(name, null, 0, 0, layer);
		go.tag = "Particle";
		Battle.Body(go, gravity);
		Battle.Box(go, 0, 0, w, h);
		go.AddComponent<T>();
		return go;
	}

	private static GameObject Effect<T>(string name) where T : Component
	{
		GameObject go = Battle.Anim(name, null, 0, 0, Battle.UI);
		go.AddComponent<T>();
		return go;
	}
}
