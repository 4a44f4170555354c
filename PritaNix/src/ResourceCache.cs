/*
 * Lazily creates resources through a supplied delegate and keeps them per key, either by key alone
 * or by key plus a float scaling factor, each in its own dictionary. Each instance stores only the
 * creator its constructor received, and the indexer of the other kind throws
 * InvalidOperationException. Lookups, removals and Clear all run under one lock, so creator calls
 * are serialised. Cached resources stay owned by the cache: RemoveByKey, Clear and Dispose call
 * Dispose on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix
{
    /// <summary>キーによるリソースの取得とキャッシュを行うクラスです</summary>
    /// <typeparam name="TKey">Key型</typeparam>
    /// <typeparam name="TResource">リソース型</typeparam>
    internal sealed class ResourceCache<TKey, TResource> : IDisposable
        where TResource : IDisposable
    {
        /// <summary>
        /// Entries for the single-key indexer; a stored value may be null when AllowNull is true.
        /// </summary>
        private readonly Dictionary<TKey, TResource> dic = new Dictionary<TKey, TResource>();
        /// <summary>
        /// Tuple keys compare by value, so each distinct scaling value gets its own entry; a
        /// scaling computed slightly differently creates a second resource.
        /// </summary>
        private readonly Dictionary<Tuple<TKey, float>, TResource> dicScaled = new Dictionary<Tuple<TKey, float>, TResource>();

        /// <summary>
        /// Exactly one of these two creators is set by the constructor; Dispose clears both.
        /// </summary>
        private Func<TKey, TResource> creator;
        private Func<TKey, float, TResource> creatorWithScaling;

        /// <summary>
        /// Guards both dictionaries, including creator calls on a cache miss.
        /// </summary>
        private readonly object syncObj = new object();
        private bool disposed = false;

        /// <summary>インスタンスを初期化します</summary>
        /// <param name="creator">非scaling対応型リソース生成デリゲータ</param>
        public ResourceCache(Func<TKey, TResource> creator, bool fAllowNull = true) { this.creator = creator; AllowNull = fAllowNull; }

        /// <summary>インスタンスを初期化します</summary>
        /// <param name="creator">scaling対応型リソース生成デリゲータ</param>
        public ResourceCache(Func<TKey, float, TResource> creator, bool fAllowNull = true) { this.creatorWithScaling = creator; AllowNull = fAllowNull; }

        /// <summary>データの取得</summary>
        /// <param name="key">キー</param>
        /// <returns>キーに対するリソース</returns>
        public TResource this[TKey key] {
            get {
                if (creator == null)
                    throw new InvalidOperationException("Creator delegation is null.");
                lock (syncObj) {
                    TResource result;
                    // On a miss the creator runs inside the lock, so a slow creator blocks all
                    // other lookups on this cache.
                    if (!dic.TryGetValue(key, out result)) {
                        result = creator(key);
                        // A null result is stored only when AllowNull is true; otherwise it is
                        // returned uncached and the next lookup calls the creator again.
                        if (result != null || AllowNull)
                            dic[key] = result;
                    }
                    return result;
                }
            }
        }

        /// <summary>データの取得(scaling対応版)</summary>
        /// <param name="key">キー</param>
        /// <param name="scaling">倍率</param>
        /// <returns>キーに対するリソース</returns>
        public TResource this[TKey key,float scaling] {
            get {
                if (creatorWithScaling == null)
                    throw new InvalidOperationException("Creator delegation is null. (scaling)");
                lock (syncObj) {
                    TResource result;
                    var kpair = Tuple.Create<TKey, float>(key, scaling);
                    if (!dicScaled.TryGetValue(kpair, out result)) {
                        result = creatorWithScaling(key, scaling);
                        if (result != null || AllowNull)
                            dicScaled[kpair] = result;
                    }
                    return result;
                }
            }
        }
        
        /// <summary>条件を指定してキーを削除します</summary>
        /// <param name="predicate">パターンマッチを行う式</param>
        public void RemoveByKey(Predicate<TKey> predicate) {
            lock (syncObj) {
                // Keys are copied to an array first, because removing from the dictionary while
                // enumerating it would throw.
                TKey[] keys = dic.Keys.ToArray();
                foreach (TKey item in keys) {
                    if (predicate(item)) {
                        // Matching resources are disposed before removal, so instances handed out
                        // earlier for these keys must no longer be used.
                        var instance = dic[item];
                        if (instance != null) {
                            instance.Dispose();
                        }
                        dic.Remove(item);
                    }
                }
            }
        }

        /// <summary>条件を指定してキーを削除します(scaling対応版)</summary>
        /// <param name="predicate">パターンマッチを行う式</param>
        public void RemoveByKey(Predicate<Tuple<TKey,float>> predicate) {
            lock (syncObj) {
                Tuple<TKey,float>[] keys = dicScaled.Keys.ToArray();
                foreach (var item in keys) {
                    if (predicate(item)) {
                        var instance = dicScaled[item];
                        if (instance != null) {
                            instance.Dispose();
                        }
                        dicScaled.Remove(item);
                    }
                }
            }
        }

        /// <summary>リソースを解放します</summary>
        public void Dispose() {
            // Only the first call does anything. Clearing the creators makes any later indexer
            // access throw InvalidOperationException.
            if (!disposed) {
                Clear();
                creator = null;
                creatorWithScaling = null;
                disposed = true;
            }
        }

        /// <summary>保持している全てのリソースを解放し、データを完全クリアします</summary>
        public void Clear() {
            lock (syncObj) {
                // Disposes every non-null resource in both dictionaries but keeps the creators, so
                // the cache refills on the next lookup.
                foreach (var item in dic.Values) {
                    if (item != null) {
                        item.Dispose();
                    }
                }
                dic.Clear();
                // scaling対応版リソースのクリア
                foreach (var item in dicScaled.Values) {
                    if (item != null) {
                        item.Dispose();
                    }
                }
                dicScaled.Clear();
            }
        }

        /// <summary>キーに対して関連付けされたリソースがnullのケースの利用許容性を表すフラグ</summary>
        /// <remarks>falseの場合、リソース対応なしのキーは呼び出しの都度リソース作成を行う</remarks>
        public bool AllowNull {get; private set;}
    }
}
