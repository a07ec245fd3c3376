/*
 * Tests single components in a scene that the test builds itself. Scene registers a build callback
 * under the name "Components", loads that scene and runs one frame, so the tests' first assertions
 * already see the components after that frame. Set writes fields by reflection, including
 * non-public ones, as the inspector would. The builds counter goes up on every run of the
 * callback, which lets a test see that its scene was reloaded.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Each component on an object built as a scene would, its fields set as the inspector does.</summary>
public class ComponentTests : Launched {
	/// <summary>
	/// Reset to zero by each Scene call and raised on every build, so a scene reload shows up as a
	/// second build.
	/// </summary>
	int builds;

	/// <summary>
	/// Launch comes first, then builds is cleared, so the counter covers only this scene. The
	/// callback is registered before LoadScene, and the one Engine.Frame is what the callers' first
	/// assertions observe.
	/// </summary>
	void Scene(Action build) {
		Launch();
		builds = 0;
		SceneManager.AddToBuild("Components", () => {
			builds++;
			build();
		});
		SceneManager.LoadScene("Components");
		Engine.Frame();
	}

	/// <summary>
	/// GetField with these flags finds only fields declared on the runtime type. A misspelled or
	/// inherited private field yields null, and SetValue then throws a NullReferenceException.
	/// </summary>
	static void Set(object component, string field, object value) =>
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);

	[Fact]
	public void SmoothFollowTrailsTargetOnDampedHeading() {
		// Assigned inside the build callback through the closure, so they are only set once Scene
		// has loaded.
		Transform target = null, camera = null, idle = null;
		Scene(() => {
			target = new GameObject("Target").transform;
			target.rotation = Quaternion.Euler(0, 90, 0);
			SmoothFollow follow = new GameObject("Camera").AddComponent<SmoothFollow>();
			(camera, idle) = (follow.transform, new GameObject("Idle").AddComponent<SmoothFollow>().transform);
			Set(follow, "target", target);
			Set(follow, "rotationDamping", 60f);
			Set(follow, "heightDamping", 30f);
		});
		// The target is yawed 90° to face +x, so "behind" it is negative x. After one frame the
		// camera is at -10 on x and 2.5 up, already on the target's heading.
		Assert.Equal(-10, camera.position.x, 3);
		Assert.Equal(2.5f, camera.position.y, 3);
		Assert.Equal(90, camera.eulerAngles.y, 3);
		Engine.Frame();
		// Height goes from 2.5 to 3.75 on the second frame, so the height keeps moving after the
		// first frame instead of settling at once.
		Assert.Equal(3.75f, camera.position.y, 3);
		Vector3 toTarget = target.position - camera.position;
		// The camera's forward vector dotted with the unit vector to the target is 1 only when the
		// camera looks straight at the target.
		Assert.Equal(1, Vector3.Dot(camera.rotation * Vector3.forward, toTarget * (1 / toTarget.magnitude)), 3);
		Assert.Equal(Vector3.zero, idle.position);
	}

	[Fact]
	public void TimedObjectActivatorRunsEachEntryAfterItsDelay() {
		GameObject hidden = null, shown = null, doomed = null;
		Scene(() => {
			hidden = new GameObject("Hidden");
			hidden.SetActive(false);
			shown = new GameObject("Shown");
			doomed = new GameObject("Doomed");
			TimedObjectActivator activator = new GameObject("Activator").AddComponent<TimedObjectActivator>();
			// Three entries act after 1 second, the Call entry has no delay, and the reload entry
			// fires after 2 seconds with no target.
			activator.entries.entries = new[] {
				new TimedObjectActivator.Entry { target = hidden, action = TimedObjectActivator.Action.Activate, delay = 1 },
				new TimedObjectActivator.Entry { target = shown, action = TimedObjectActivator.Action.Deactivate, delay = 1 },
				new TimedObjectActivator.Entry { target = doomed, action = TimedObjectActivator.Action.Destroy, delay = 1 },
				new TimedObjectActivator.Entry { target = shown, action = TimedObjectActivator.Action.Call, delay = 0 },
				new TimedObjectActivator.Entry { action = TimedObjectActivator.Action.ReloadLevel, delay = 2 }
			};
		});
		Time.timeScale = 0;
		Engine.Run(3);
		Time.timeScale = 1;
		Engine.Run(0.9f);
		// The expression is false only when Hidden is still inactive, Shown is still active and
		// Doomed still exists. `!doomed` relies on Unity's bool conversion, which treats a
		// destroyed object as false.
		Assert.False(hidden.activeSelf || !shown.activeSelf || !doomed);
		Engine.Run(0.2f);
		// At 1.1 scaled seconds all three 1-second entries have taken effect.
		Assert.True(hidden.activeSelf && !shown.activeSelf && !doomed);
		Engine.Run(1);
		// 0.9 + 0.2 + 1 = 2.1 scaled seconds passes the 2-second reload. That gives the first
		// build plus one rebuild.
		Assert.Equal(2, builds);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TimedObjectDestructorDestroysAfterTimeOut(bool detachChildren) {
		GameObject parent = null, child = null;
		Scene(() => {
			parent = new GameObject("Parent");
			child = new GameObject("Child");
			child.transform.parent = parent.transform;
			Set(parent.AddComponent<TimedObjectDestructor>(), "m_DetachChildren", detachChildren);
		});
		// The parent must still exist at 0.9 s and be gone at 1.1 s. Either side of the assertions
		// fails if the timeout moves away from about one second.
		Engine.Run(0.9f);
		Assert.True(parent);
		Engine.Run(0.2f);
		Assert.False(parent);
		// The child survives only when it was detached; otherwise it is destroyed with the parent.
		Assert.Equal(detachChildren, (bool)child);
	}

	[Fact]
	public void WeatherVaneBladeTurnsSpeedDegreesEachFrame() {
		WeatherVaneBlade blade = null;
		// With speed 2, the expected 22 degrees after a sixth of a second assumes eleven frames
		// ran in that span.
		Scene(() => (blade = new GameObject("Blade").AddComponent<WeatherVaneBlade>()).speed = 2);
		Engine.Run(1 / 6f);
		Assert.Equal(22, blade.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void LaciStaysFrozenUntilThePlayerHitsIt() {
		GameObject laci = null, wall = null, player = null;
		Scene(() => {
			laci = new GameObject("Laci");
			laci.AddComponent<Rigidbody>();
			laci.AddComponent<Laci>();
			wall = new GameObject("Wall");
			// Only this object carries the "Player" tag; the wall is untagged.
			player = new GameObject("Car") { tag = "Player" };
		});
		Rigidbody body = laci.GetComponent<Rigidbody>();
		// Position and all rotation axes are frozen from startup.
		RigidbodyConstraints frozen = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		Assert.Equal(frozen, body.constraints);
		// A collision with an untagged object must leave the constraints unchanged. Only a hit
		// from the Player frees the body, checked on the next lines.
		Engine.Collide(laci, wall);
		Assert.Equal(frozen, body.constraints);
		Engine.Collide(player, laci);
		Assert.Equal(RigidbodyConstraints.None, body.constraints);
	}
}
