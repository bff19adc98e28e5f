/*
 * Loads remote settings through Firebase Remote Config. Start checks Firebase's dependencies and
 * then fetches. FetchComplete logs the outcome and activates the fetched values only when the
 * fetch reports success. The typed getters read activated values and return the caller's default
 * whenever the read throws.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using Firebase;
using Firebase.RemoteConfig;

public class RemoteConfig : MonoBehaviour
{
	public static RemoteConfig instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// The continuation runs once the dependency check finishes, and the fetch starts only when
		// Firebase reports its dependencies available.
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(
			task =>
			{
				var dependencyStatus = task.Result;
				if (dependencyStatus == DependencyStatus.Available){
					FetchDataAsync();
				} else {
					Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
	}

	public Task FetchDataAsync()
	{
		MonoBehaviour.print("Fetching data...");
		// A zero cache expiration asks for fresh values rather than a cached copy, though the
		// server can still throttle the request.
		Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
		return fetchTask.ContinueWith(FetchComplete);
	}

	void FetchComplete(Task fetchTask)
	{
		// The task states are tested in order, so a canceled or faulted task is never treated as a
		// completed fetch.
		if (fetchTask.IsCanceled)
		{
			MonoBehaviour.print("Fetch canceled.");
		}
		else if (fetchTask.IsFaulted) 
		{
			MonoBehaviour.print("Fetch encountered an error.");
		}
		else if (fetchTask.IsCompleted) 
		{
			MonoBehaviour.print("Fetch completed successfully!");
			var info = FirebaseRemoteConfig.Info;
			switch (info.LastFetchStatus) 
			{
			case LastFetchStatus.Success:
				// Getters do not see newly fetched values until they are activated here. The
				// failure and pending branches only log.
				FirebaseRemoteConfig.ActivateFetched();
				MonoBehaviour.print(System.String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));	
				break;
			case LastFetchStatus.Failure:
				switch (info.LastFetchFailureReason) 
				{
				case FetchFailureReason.Error:
					MonoBehaviour.print("Fetch failed for unknown reason");
					break;
				case FetchFailureReason.Throttled:
					MonoBehaviour.print("Fetch throttled until " + info.ThrottledEndTime);
					break;
				}
				break;
			case LastFetchStatus.Pending:
				MonoBehaviour.print("Latest Fetch call still pending.");
				break;
			}
		}
    }

    public int getInt(string key, int n)
    {
		try 
		{
			// The second parameter doubles as the result: if GetValue or the conversion throws,
			// the caller's default is returned unchanged. The long value is cast to int.
			n = (int)FirebaseRemoteConfig.GetValue(key).LongValue;
		}
		catch (System.Exception)
		{
		
		}
        return n;
    }

    public bool getBool(string key, bool n)
    {
		try 
		{
			n = FirebaseRemoteConfig.GetValue(key).BooleanValue;
		}
		catch (System.Exception)
		{
			
		}
        return n;
    }

    public float getFloat(string key, float n)
    {
		try 
		{
			// The double is narrowed to float. On any exception the default n is returned.
			n = (float)FirebaseRemoteConfig.GetValue(key).DoubleValue;
		}
		catch (System.Exception)
		{
			
		}
        return n;
    }
	
    public string getString(string key, string n)
    {
		try 
		{
			n = FirebaseRemoteConfig.GetValue(key).StringValue;
		}
		catch (System.Exception)
		{
			
		}
		return n;
    }
}
