/*
 * Compares an old list with a new one index by index and reports which indices changed. Items that
 * differ at an index go into unmatched sets for both sides. An item then found unmatched on both
 * sides is recorded as a move from its old index to its new index. ObjectListComparerResult drops
 * the item keys and keeps only the index collections.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace JaldaTor.Helpers {

	public class ObjectListComparerResult
	{
		public ObjectListComparerResult()
		{

		}
		
		public ICollection<int> UnmatchedOlds { get; set; }
		public ICollection<int> UnmatchedNews { get; set; }
		public Dictionary<int, int> CrossMatches { get; set; }

		public override String ToString(){
			StringBuilder _builder = new StringBuilder();
			_builder.Append("ObjectListComparer: \nUnmatchedOlds = [ ");

			foreach( int i in this.UnmatchedOlds ) {
				_builder.Append(i + " ");
			}

			_builder.Append("]\nUnmatchedNews = [ ");

			foreach( int i in this.UnmatchedNews ) {
				_builder.Append(i + " ");
			}
			
			_builder.Append("]\nCrossMatches = [ ");

			foreach( KeyValuePair<int, int> p in this.CrossMatches ) {
				_builder.Append("[ " + p.Key + ", " + p.Value + " ] ");
			}

			_builder.Append("]");

			return _builder.ToString();
		}
	}

	public class ObjectListComparer<T>
	{
		public ObjectListComparer(List<T> oldObjects, List<T> newObjects)
		{
			this.UnmatchedOlds = new Dictionary<T, int>();
			this.UnmatchedNews = new Dictionary<T, int>();
			this.CrossMatches = new Dictionary<int, int>();

			// A null list counts as empty, so a null old list makes every new item unmatched.
			if( oldObjects == null ) {
				oldObjects = new List<T>(0);
			}

			if( newObjects == null ) {
				newObjects = new List<T>(0);
			}

			// Past the shorter list's end an index exists only in the longer list, so it is
			// unmatched on that side only.
			List<T> _longerList = newObjects;
			List<T> _shorterList = oldObjects;

			bool bIsNews = true;
			if (_longerList.Count < _shorterList.Count)
			{
				_shorterList = newObjects;
				_longerList = oldObjects;
				bIsNews = false;
			}
			
			for (int i = 0; i < _longerList.Count; i++)
			{
				if (i >= _shorterList.Count) {
					if (bIsNews){
						// Items are dictionary keys, so the same item unmatched at two indices on
						// one side makes Add throw ArgumentException.
						this.UnmatchedNews.Add(newObjects[i], i);
					}
					else {
						this.UnmatchedOlds.Add(oldObjects[i], i);
					}
				
				} else if (!newObjects[i].Equals(oldObjects[i])) {
					
					// Example: old [a,b] and new [b,a] leave both items unmatched on both sides,
					// and both later cross-match as 0→1 and 1→0.
					this.UnmatchedOlds.Add(oldObjects[i], i);
					this.UnmatchedNews.Add(newObjects[i], i);
				}
			}
			
			// Removals are collected first because a Dictionary cannot be changed while it is
			// being enumerated.
			List<T> _newsToRemove = new List<T>();
			List<T> _oldsToRemove = new List<T>();
			
			foreach (KeyValuePair<T, int> _news in this.UnmatchedNews)
			{
				foreach (KeyValuePair<T, int> _olds in this.UnmatchedOlds)
				{
					if (_news.Key.Equals(_olds.Key))
					{
						this.CrossMatches.Add(_olds.Value, _news.Value);
						_newsToRemove.Add(_news.Key);
						_oldsToRemove.Add(_olds.Key);
					}
				}
			}
			
			foreach (T _news in _newsToRemove)
			{
				this.UnmatchedNews.Remove(_news);
			}
			
			foreach (T _olds in _oldsToRemove)
			{
				this.UnmatchedOlds.Remove(_olds);
			}
		}
		
		public Dictionary<T, int> UnmatchedOlds { get; private set; }
		public Dictionary<T, int> UnmatchedNews { get; private set; }
		public Dictionary<int, int> CrossMatches { get; private set; }

		public ObjectListComparerResult GetResult() {
			return new ObjectListComparerResult()
			{
				UnmatchedOlds = this.UnmatchedOlds.Values,
				UnmatchedNews = this.UnmatchedNews.Values,
				CrossMatches = this.CrossMatches
			};
		}
		
	}
}
