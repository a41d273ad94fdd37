// The jobs that rest on the engine alone: local notifications, notifications, server time, tweens and effects, small tools.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EngineJobTests : GameTest
{
	class Receiver : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void OnNotification(Notification n) { got.Add(n.message); }
	}

	class Thing : Pool<Thing>
	{
		public int disposed;
		public override void Dispose() { disposed++; }
	}

	[Fact]
	public void LocalNotificationsGoThroughTheJavaBridge()
	{
		// The 90.5-second delay is expected below as 90000 ms, so the bridge gets the delay in
		// whole seconds, with the half second and the moment spent before the call dropped. The
		// second call's two minutes give 120000 ms.
		AndroidLocalNotification.SendNotificaiton(7, DateTime.Now.AddSeconds(90.5), "title", "text", new Color32(255, 128, 0, 255));
		AndroidLocalNotification.SendNotification(8, TimeSpan.FromMinutes(2), "title", "text");
		AndroidLocalNotification.CancelNotification(7);
		AndroidLocalNotification.CancelAllNotifications();
		var calls = AndroidJavaObject.Calls;
		Assert.Equal(new[] { "SetNotification", "SetNotification", "CancelNotification", "CancelAll" }, calls.Select(c => c.methodName));
		Assert.All(calls, c => Assert.Equal("com.pribezo.utility.LocalNotificationManager", c.className));
		// The colour is packed into one int, red high: 255·65536 + 128·256 + 0 = 16744448. The
		// second call passes no colour and gets 16777215, all three channels at 255.
		Assert.Equal(new object[] { 7, 90000L, "title", "text", "text", 1, 1, 1, "", "noti_icon", 16744448, 0, "com.unity3d.player.UnityPlayerActivity" }, calls[0].args);
		Assert.Equal(120000L, calls[1].args[1]);
		Assert.Equal(16777215, calls[1].args[10]);
		Assert.Equal(new object[] { 7 }, calls[2].args);
	}

	[Fact]
	public void NotificationsReachTheirObserversInPriorityOrder()
	{
		NotificationCenter center = new GameObject("center").AddComponent<NotificationCenter>();
		List<string> got = new List<string>();
		GameObject sender = new GameObject("sender");
		// Lower priority numbers run first, so the observer added second with 1 runs before this
		// one with 5.
		center.AddObserver(n => got.Add("late " + n.message), "m", null, 5);
		center.AddObserver(n => got.Add("early " + n.message), "m", null, 1);
		// With a null message this observer matches by sender alone, so it gets "other" but not
		// "m".
		center.AddObserver(n => got.Add("sender " + n.message), null, sender);
		center.SendNotification("m");
		center.SendNotification(Notification.Instantiate("other", sender));
		// A message nobody observes must add nothing and must not throw.
		center.SendNotification("nobody");
		Assert.Equal(new[] { "early m", "late m", "sender other" }, got);

		// A delayed post arrives after its delay; a purge drops what waits.
		got.Clear();
		center.PostNotification("m", 0.5f);
		// Posts wait on engine time: 0.4 s is short of the 0.5 s delay, and the next 0.2 s passes
		// it.
		EngineHost.Run(0.4f);
		Assert.Empty(got);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "early m", "late m" }, got);
		center.PostNotification("m", 0.1f);
		// Purging right after the post drops it before its 0.1 s runs out, so the count stays at
		// the two earlier entries.
		center.PurgeAllNotifications();
		EngineHost.Run(0.3f);
		Assert.Equal(2, got.Count);

		// An observer object hands the notification to its object until it is destroyed.
		GameObject go = new GameObject("observer");
		// The object stays inactive while its components are added, so the message is set before
		// they are enabled and register.
		go.SetActive(false);
		go.AddComponent<NotificationObserver>().message = "n";
		Receiver receiver = go.AddComponent<Receiver>();
		go.SetActive(true);
		center.SendNotification("n");
		Object.Destroy(go);
		// Unity destroys an object only at the end of the frame, so a frame must pass before the
		// send on the next line can prove the observer is gone.
		EngineHost.Frame();
		center.SendNotification("n");
		Assert.Equal(new[] { "n" }, receiver.got);

		// The queue sends the first item that its filter matches.
		NotificationQueue queue = center.gameObject.AddComponent<NotificationQueue>();
		got.Clear();
		center.AddObserver(n => got.Add(n.message), "a");
		center.AddObserver(n => got.Add(n.message), "b");
		foreach (string m in new[] { "a", "b", "a" })
			queue.Enqueue(Notification.Instantiate(m, m == "b" ? sender : null));
		Assert.Empty(got);
		Assert.False(queue.Dequeue("c"));
		// Dequeuing by sender sends the one "b", which is why the next call for "b" finds nothing.
		// The two "a" items follow in enqueue order, and the last call fails on an empty queue.
		Assert.True(queue.Dequeue(sender));
		Assert.False(queue.Dequeue("b", sender));
		Assert.True(queue.Dequeue("a", null));
		Assert.True(queue.Dequeue());
		Assert.False(queue.Dequeue());
		Assert.Equal(new[] { "b", "a", "a" }, got);
	}

	[Fact]
	public void ServerTimeFollowsTheServerAndTheFrames()
	{
		ServerTimeManager manager = Singleton<ServerTimeManager>.Instance;
		double client = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
		// Before any server value is set, the time is expected to follow the client clock, within
		// five seconds.
		Assert.InRange(manager.serverTime, client - 5, client + 5);
		// The value is in milliseconds since the Unix epoch; the round trip on the last line
		// expects 1500000000 seconds back.
		manager.setServerTime(new Dictionary<string, object> { { "servertime", 1500000000000L } });
		Assert.Equal(new DateTime(2017, 7, 14, 2, 40, 0, DateTimeKind.Utc), manager.serverDateTime);
		// Seconds from year one, as the other setter and the client's time count them.
		double server = new TimeSpan(manager.serverDateTime.Ticks).TotalSeconds;
		Assert.Equal(server, manager.serverTime, 3);
		// Real time, also while a replay plays at four times the speed.
		Time.timeScale = 4f;
		// With a time scale of 4 one real second must add 1 and not 4, so the manager counts
		// unscaled time.
		EngineHost.Run(1f);
		Assert.Equal(server + 1, manager.serverTime, 2);
		Assert.Equal(1500000000L, ServerTimeManager.ToUnixTime(manager.serverDateTime));
	}

	[Theory]
	[InlineData(TransformMethod.Linear, 50f, 100f)]
	[InlineData(TransformMethod.EaseIn, 25f, 100f)]
	[InlineData(TransformMethod.EaseOut, 75f, 100f)]
	[InlineData(TransformMethod.Bounce, 100f, 0f)]
	public void TweenFollowsItsCurveInSimulatedTime(TransformMethod method, float half, float end)
	{
		GameObject go = new GameObject("tween");
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(go);
		// Moves x from 0 to 100 in one second; the half values follow the curve: linear 50,
		// ease-in 0.5² = 0.25 → 25, ease-out 75. Bounce reaches 100 at half and returns to its
		// start.
		tb.PlayAnimation(tb.moveLocalFunc, new TransformData<Vector3>(Vector3.zero, new Vector3(100, 0, 0), 1f, method));
		EngineHost.Run(0.5f);
		Assert.InRange(go.transform.localPosition.x, half - 1f, half + 1f);
		// 0.5 + 0.6 passes the one-second length, so the end value must be exact, not
		// interpolated.
		EngineHost.Run(0.6f);
		Assert.Equal(new Vector3(end, 0, 0), go.transform.localPosition);
	}

	[Fact]
	public void CameraZoomsAndShakesInShrinkingJolts()
	{
		Host.Load("MapEdit");
		CameraEffectController effect = Object.FindObjectOfType<MapEditManager>().cameraEffectController;
		float size = effect.camera.orthographicSize;
		Program.Tap("MapEditManager", "OnMagnifyButtonClicked");
		EngineHost.Run(0.15f);
		// Magnify shrinks the size by 0.5 over about 0.35 s; at 0.15 s it lies 0.2 to 0.3 below
		// the start.
		Assert.InRange(effect.camera.orthographicSize, size - 0.3f, size - 0.2f);
		EngineHost.Run(0.2f);
		Assert.Equal(size - 0.5f, effect.camera.orthographicSize);
		Program.Tap("MapEditManager", "OnReduceButtonClicked");
		EngineHost.Run(0.4f);
		Assert.Equal(size, effect.camera.orthographicSize);

		effect.Shake(35f);
		List<float> distances = new List<float>();
		for (int i = 0; i < 40; i++)
		{
			EngineHost.Frame();
			distances.Add(effect.transform.localPosition.magnitude);
		}
		// A peak is an interior frame further out than the one before it and no nearer than the
		// one after. Four are expected, each about 10 lower: 33–35, 23–25, 13–15, 3–5.
		List<float> peaks = distances.Where((d, i) => i > 0 && i < 39 && d > distances[i - 1] && d >= distances[i + 1]).ToList();
		Assert.Equal(4, peaks.Count);
		for (int i = 0; i < 4; i++)
			Assert.InRange(peaks[i], 33f - 10 * i, 35f - 10 * i);
		Assert.Equal(0f, distances.Last(), 3);
	}

	[Fact]
	public void EffectsPlayWhenShownAndGoBackToThePool()
	{
		Builder.Begin();
		FlagEffect flag = Object.Instantiate(Builder.Prefab(typeof(FlagEffect))).GetComponent<FlagEffect>();
		UISprite spriteFlag = Builder.Get<UISprite>(flag, "spriteFlag"), spriteTarget = Builder.Get<UISprite>(flag, "spriteTarget");
		MineCollectEffect mine = Object.Instantiate(Builder.Prefab(typeof(MineCollectEffect))).GetComponent<MineCollectEffect>();
		Transform spriteMine = Builder.Get<UISprite>(mine, "spriteMine").transform;
		// Both effects start by themselves on instantiation; at 0.15 s the flag is still dropping,
		// above 0 and below 99.
		EngineHost.Run(0.15f);
		Assert.InRange(spriteFlag.transform.localPosition.y, 1f, 99f);
		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.zero, spriteFlag.transform.localPosition);
		Assert.Equal(Vector3.one, spriteFlag.transform.localScale);
		Assert.Equal(Vector3.one * 2, spriteTarget.transform.localScale);
		Assert.Equal(0f, spriteFlag.alpha);
		Assert.Equal(0f, spriteTarget.alpha);
		Assert.InRange(spriteMine.localScale.x, 0.5f, 1.2f);

		// The auto destroy effect goes back to the pool after its time.
		GameObject shown = GameObjectPool.Instantiate(Builder.Prefab(typeof(AutoDestoryEffect)));
		// At 0.9 s the effect still shows and at 1.1 s it is inactive, not destroyed, so the pool
		// can reuse it.
		EngineHost.Run(0.9f);
		Assert.True(shown.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(shown.activeSelf);

		// The water surface drifts within 20 units and breathes a little above 1.2.
		GameObject water = new GameObject("water");
		water.SetActive(false);
		// The curve is set while inactive so it is in place before the effect first runs.
		water.AddComponent<MapWaterSufaceEffect>().curve = TransformData.easeInOutCurve;
		water.SetActive(true);
		EngineHost.Run(1f);
		Assert.InRange(water.transform.localPosition.magnitude, 0.1f, 20.01f);
		Assert.InRange(water.transform.localScale.x, 1.2f, 1.2251f);

		// A trail is cleared for one frame, reset twice in it as well.
		TrailRenderer trail = water.AddComponent<TrailRenderer>();
		// Reset zeroes the time and restores 5 a frame later; two resets in one frame must still
		// restore 5, not the zero left by the first.
		trail.Reset(flag);
		Assert.Equal(0f, trail.time);
		EngineHost.Frame();
		Assert.Equal(5f, trail.time);
		trail.Reset(flag);
		trail.Reset(flag);
		EngineHost.Frame();
		Assert.Equal(5f, trail.time);

		// Tweens given another target move that one alone: a straight world move, then a quarter turn about the origin (its payload, of two types, started by name).
		GameObject host = new GameObject("host"), other = new GameObject("other");
		host.transform.position = new Vector3(50, 0, 0);
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(host);
		// The payload's target is another object, so the move applies to it and the host keeps its
		// place.
		tb.PlayAnimation(tb.moveWorldFuncLegacy, new TransformData<Vector3>(Vector3.zero, new Vector3(0, 10, 0), 1f, other));
		EngineHost.Run(1.1f);
		Assert.Equal(new Vector3(0, 10, 0), other.transform.position);
		Assert.Equal(new Vector3(50, 0, 0), host.transform.position);
		TransformData<Vector3, float> turn = TransformData<Vector3, float>.Init();
		turn.value2 = 90f;
		turn.time = 1f;
		turn.target = other;
		// Halfway through a time of 1 the evaluation is 0.5.
		Assert.Equal(0.5f, turn.Evaludate(0.5f), 3);
		// The coroutine is started by the method's name with the payload as its one argument. A
		// quarter turn takes other from (0, 10, 0) to about (−10, 0, 0).
		tb.StartCoroutine(tb.rotateAroundFunc.Method.Name, turn);
		EngineHost.Run(1.1f);
		Assert.InRange(other.transform.position.x, -10.01f, -9.9f);
		Assert.InRange(other.transform.position.y, -0.5f, 0.01f);
		Assert.Equal(new Vector3(50, 0, 0), host.transform.position);
	}

	[Fact]
	public void ColorEffectRevealsTheNationsColour()
	{
		GameObject map = new GameObject("map");
		// A GameManager exists before the effect plays.
		new GameObject("GameManager").AddComponent<GameManager>();
		UITexture baseTexture = map.AddComponent<UITexture>();
		baseTexture.depth = 3;
		Builder.Begin();
		GameObject prefab = Builder.Prefab(typeof(ColorEffect));
		// The mask sprite is added to the prefab, so every pooled copy has it.
		Builder.Get<GameObject>(prefab.GetComponent<ColorEffect>(), "mask").AddComponent<UISprite>();
		GameObject go = GameObjectPool.Instantiate(prefab);
		go.transform.parent = map.transform;
		go.GetComponent<ColorEffect>().PlayColorEffect("Korea", new Color32(255, 128, 0, 255), new Vector3(5, 5, 0));
		UITexture cover = Builder.Get<UITexture>(go.GetComponent<ColorEffect>(), "nation_texture");
		UISprite mask = Builder.Get<GameObject>(go.GetComponent<ColorEffect>(), "mask").GetComponent<UISprite>();
		// The mask is twice the cover's larger side, and one depth above the base texture's 3, so
		// 4.
		Assert.Equal(Math.Max(cover.width, cover.height) * 2, mask.width);
		Assert.Equal(4, mask.depth);
		EngineHost.Run(0.8f);
		// The base stays white until the reveal ends between 0.8 and 1.0 s; then it takes the
		// nation's colour and the effect deactivates.
		Assert.Equal(Color.white, baseTexture.color);
		EngineHost.Run(0.2f);
		Assert.Equal((Color)new Color32(255, 128, 0, 255), baseTexture.color);
		Assert.Equal(Vector3.one, mask.transform.localScale);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void TicketMachineDrawsByWeight()
	{
		TicketMachine<string> machine = new TicketMachine<string>();
		// An empty machine gives null.
		Assert.Null(machine.GetItem());
		machine.AddItem(1, "one");
		machine.AddItem(0, "never");
		machine.AddItem(3, "three");
		// Weights 1 and 3 give "three" about 3/4 of 4000 = 3000 draws, with ±150 allowed. Weight 0
		// is never drawn, so every draw is "one" or "three".
		string[] draws = Enumerable.Range(0, 4000).Select(i => machine.GetItem()).ToArray();
		Assert.InRange(draws.Count(d => d == "three"), 2850, 3150);
		Assert.Equal(4000, draws.Count(d => d == "one" || d == "three"));
	}

	[Fact]
	public void AsyncListChangesOnlyWhenSynchronized()
	{
		AsyncList<string> list = new AsyncList<string>();
		list.Add("a");
		list.Add("b");
		// Adds wait until Synchronize, so the count is still 0.
		Assert.Equal(0, list.Count);
		list.Synchronize();
		list.Remove("a");
		list.Add("a");
		list.Add("c");
		list.RemoveAll(s => s == "b" || s == "c");
		Assert.Equal(new[] { "a", "b" }, list);
		// Queued changes apply in order: [a,b] − a → [b], + a → [b,a], + c → [b,a,c], dropping b
		// and c → [a].
		list.Synchronize();
		Assert.Equal(new[] { "a" }, list);
	}

	[Fact]
	public void PoolsReuseWhatWasGivenBack()
	{
		Thing thing = Pool<Thing>.Instantiate();
		Pool<Thing>.Destroy(thing);
		// A second Destroy of the same item must not dispose it again or pool it twice; the second
		// Instantiate then finds the pool empty and makes a new one.
		Pool<Thing>.Destroy(thing);
		Assert.Equal(1, thing.disposed);
		Assert.Same(thing, Pool<Thing>.Instantiate());
		Assert.NotSame(thing, Pool<Thing>.Instantiate());

		// A released clip comes back cleared.
		SFXClip.Init(3, "c", AudioClip.Create("c", 1, 1, 1, false), 0.5f, true).Release();
		SFXClip reused = SFXClip.Init();
		// Release puts the clip back in its default state, so the next Init sees none of the old
		// values.
		Assert.Equal((0, "", (AudioClip)null, 1f, false), (reused.index, reused.name, reused.clip, reused.volume, reused.loop));
	}

	[Fact]
	public void GetOrAddComponentAndPreemptiveObjects()
	{
		GameObject go = new GameObject("go");
		BoxCollider box = go.transform.GetOrAddComponent<BoxCollider>();
		Assert.Same(box, go.transform.GetOrAddComponent<BoxCollider>());

		// A preemptive object gives way to an earlier one that holds the same kind of component.
		GameObject[] objects = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			objects[i] = new GameObject("preemptive" + i);
			// Each object is inactive until both components are on, so PreemptiveObject sees the
			// Receiver when it starts.
			objects[i].SetActive(false);
			objects[i].AddComponent<PreemptiveObject>();
			if (i < 2)
				objects[i].AddComponent<Receiver>();
			objects[i].SetActive(true);
		}
		// Loading the scene removes object 1, which shares Receiver with object 0; object 2 has
		// only PreemptiveObject and stays. A destroyed object tests false.
		Host.Load("MapEdit");
		Assert.True(objects[0] && objects[2]);
		Assert.False(objects[1]);
	}
}
