// Stand-in for LeanCloud's AVQuery (namespace LeanCloud): a query on one cloud class whose
// conditions are matched for real against the records in leancloud.json (see CloudStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LeanCloud
{
	public class AVQuery<T> where T : AVObject
	{
		private readonly string m_ClassName;
		private readonly List<KeyValuePair<string, object>> m_Where;

		public AVQuery(string className) : this(className, new List<KeyValuePair<string, object>>())
		{
		}

		private AVQuery(string className, List<KeyValuePair<string, object>> where)
		{
			m_ClassName = className;
			m_Where = where;
		}

		/// <summary>The conditions as the service's "where" JSON.</summary>
		public string Condition { get { return CloudStore.DescribeWhere(m_Where); } }

		/// <summary>A new query with the condition added (a second condition on the same key replaces the first).</summary>
		public AVQuery<T> WhereEqualTo(string key, object value)
		{
			var where = new List<KeyValuePair<string, object>>(m_Where);
			where.RemoveAll(pair => pair.Key == key);
			where.Add(new KeyValuePair<string, object>(key, CloudStore.Normalize(value)));
			return new AVQuery<T>(m_ClassName, where);
		}

		/// <summary>
		/// The stored records matching every condition, oldest first. Past the end the enumerator's
		/// Current is null (the game reads Current after MoveNext without checking it, and takes null
		/// for "no record"); an empty List's enumerator would throw there.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			return CloudStore.Run<IEnumerable<T>>(() =>
			{
				List<Dictionary<string, object>> records = CloudStore.Find(m_ClassName, m_Where);
				var results = new List<T>();
				foreach (Dictionary<string, object> record in records)
				{
					T obj = typeof(T) == typeof(AVObject) ? (T)new AVObject(m_ClassName) : (T)Activator.CreateInstance(typeof(T), true);
					obj.Load(m_ClassName, record);
					results.Add(obj);
				}
				AVClient.Trace("LeanCloud find " + m_ClassName + " where " + Condition + ": " + results.Count + " result(s)");
				return new Results(results);
			});
		}

		private sealed class Results : IEnumerable<T>
		{
			private readonly List<T> m_Items;

			internal Results(List<T> items) { m_Items = items; }

			public IEnumerator<T> GetEnumerator()
			{
				foreach (T item in m_Items) yield return item;
			}

			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

			public override string ToString() { return "AVQuery results (" + m_Items.Count + ")"; }
		}
	}
}
