// Stand-in for LeanCloud's storage objects (namespace LeanCloud): AVObject, a record of a cloud class
// kept by CloudStore in leancloud.json; AVUser, an account in the "_User" class; AVException, the
// error a failed operation's task carries. Operations complete before they return (their task is
// already finished); a failure is a faulted task, never a throw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace LeanCloud
{
	public class AVException : Exception
	{
		/// <summary>The service's error code (e.g. 101 object not found, 202 username taken, 603 invalid SMS code).</summary>
		public int Code { get; }

		public AVException(int code, string message) : base(message)
		{
			Code = code;
		}

		public override string ToString() { return "AVException(" + Code + "): " + Message; }
	}

	public class AVObject
	{
		private readonly Dictionary<string, object> m_Data = new Dictionary<string, object>();
		private readonly HashSet<string> m_Dirty = new HashSet<string>();
		private string m_ClassName;

		public AVObject(string className)
		{
			m_ClassName = className;
		}

		public string ObjectId { get; private set; }

		/// <summary>When the store last saved this object (UTC); null until it is saved or fetched.</summary>
		public DateTime? UpdatedAt { get; private set; }

		internal DateTime? CreatedAt { get; private set; }

		internal string ClassName { get { return m_ClassName; } }

		/// <summary>
		/// A field; "objectId", "createdAt" and "updatedAt" read the object's own. A field that was never
		/// set is null. Numbers are kept as int when they fit, so `(int)obj["x"]` works.
		/// </summary>
		public object this[string key]
		{
			get
			{
				switch (key)
				{
					case "objectId": return ObjectId;
					case "createdAt": return CreatedAt;
					case "updatedAt": return UpdatedAt;
				}
				lock (m_Data) return m_Data.TryGetValue(key, out object value) ? value : null;
			}
			set
			{
				if (key == "objectId" || key == "createdAt" || key == "updatedAt")
					throw new ArgumentException("LeanCloud: " + key + " is set by the service", nameof(key));
				lock (m_Data)
				{
					m_Data[key] = CloudStore.Normalize(value);
					m_Dirty.Add(key);
				}
			}
		}

		/// <summary>Sets a field that is not there yet (a field already set is an ArgumentException, as in the SDK).</summary>
		public void Add(string key, object value)
		{
			lock (m_Data)
				if (m_Data.ContainsKey(key)) throw new ArgumentException("LeanCloud: key already exists", nameof(key));
			this[key] = value;
		}

		/// <summary>A field converted to T (int, string...); a field never set gives default(T).</summary>
		public T Get<T>(string key)
		{
			return CloudStore.ConvertTo<T>(this[key]);
		}

		/// <summary>Inserts the object (new objectId) or writes its changed fields onto the stored record.</summary>
		public Task SaveAsync()
		{
			return CloudStore.Run(() =>
			{
				Dictionary<string, object> fields;
				lock (m_Data)
				{
					fields = ObjectId == null ? new Dictionary<string, object>(m_Data) : m_Dirty.ToDictionary(k => k, k => m_Data[k]);
				}
				if (ObjectId == null)
				{
					Dictionary<string, object> record = CloudStore.Insert(m_ClassName, fields);
					SetMeta(record);
					AVClient.Trace("LeanCloud save " + m_ClassName + " " + ObjectId + ": created with " + string.Join(", ", fields.Keys));
				}
				else if (fields.Count > 0)
				{
					UpdatedAt = CloudStore.ParseDate(CloudStore.Update(m_ClassName, ObjectId, fields));
					AVClient.Trace("LeanCloud save " + m_ClassName + " " + ObjectId + ": updated " + string.Join(", ", fields.Keys));
				}
				// A failed save keeps its changes to send next time.
				lock (m_Data) m_Dirty.ExceptWith(fields.Keys);
			});
		}

		/// <summary>Fills a fresh object from a stored record (a query result).</summary>
		internal void Load(string className, Dictionary<string, object> record)
		{
			m_ClassName = className;
			lock (m_Data)
			{
				m_Data.Clear();
				m_Dirty.Clear();
				foreach (KeyValuePair<string, object> pair in record)
					if (pair.Key != "objectId" && pair.Key != "createdAt" && pair.Key != "updatedAt") m_Data[pair.Key] = pair.Value;
			}
			SetMeta(record);
		}

		internal void SetMeta(Dictionary<string, object> record)
		{
			record.TryGetValue("objectId", out object id);
			record.TryGetValue("createdAt", out object created);
			record.TryGetValue("updatedAt", out object updated);
			ObjectId = id as string;
			CreatedAt = CloudStore.ParseDate(created);
			UpdatedAt = CloudStore.ParseDate(updated);
		}
	}

	/// <summary>An account of the "_User" class. The password is kept only as a SHA-256 hash.</summary>
	public class AVUser : AVObject
	{
		internal const string UserClass = "_User";

		private string m_Password;

		public AVUser() : base(UserClass)
		{
		}

		public string Username
		{
			get { return Get<string>("username"); }
			set { this["username"] = value; }
		}

		public string Password
		{
			set { m_Password = value; }
		}

		public string Email
		{
			get { return Get<string>("email"); }
			set { this["email"] = value; }
		}

		/// <summary>Creates the account; a missing username or password, or one already taken, fails the task.</summary>
		public Task SignUpAsync()
		{
			return CloudStore.Run(() =>
			{
				if (ObjectId != null) throw new AVException(206, "Cannot sign up a user that has already signed up.");
				string username = Username;
				string email = Email;
				if (string.IsNullOrEmpty(username)) throw new AVException(200, "Username is missing or empty.");
				if (string.IsNullOrEmpty(m_Password)) throw new AVException(201, "Password is missing or empty.");
				var fields = new Dictionary<string, object>();
				fields["username"] = username;
				if (!string.IsNullOrEmpty(email)) fields["email"] = email;
				fields["passwordHash"] = Hash(m_Password);
				Dictionary<string, object> record = CloudStore.Locked(classes =>
				{
					if (classes.TryGetValue(UserClass, out List<Dictionary<string, object>> users))
						foreach (Dictionary<string, object> user in users)
						{
							user.TryGetValue("username", out object u);
							user.TryGetValue("email", out object e);
							if (CloudStore.ValuesEqual(u, username)) throw new AVException(202, "Username has already been taken.");
							if (!string.IsNullOrEmpty(email) && CloudStore.ValuesEqual(e, email)) throw new AVException(203, "Email has already been taken.");
						}
					return (CloudStore.Insert(classes, UserClass, fields), true);
				});
				SetMeta(record);
				AVClient.Trace("LeanCloud signUp " + username + ": user " + ObjectId);
			});
		}

		private static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password))).ToLowerInvariant();
		}
	}
}
