/*
 * Keeps a registry of language-table binding sources, grouped by the language text they point at,
 * and re-keys those groups when language texts are deleted or added. Create resolves each new
 * binding's source to a key. A found text gives {Id = text id}, and an unfound one gives {Id = -1,
 * Name = stored name}. The constructor wires DeleteSource and UpdateSource to service events.
 * Deletion moves a group from its id key to the -1/Name key, and an added text moves it back; each
 * move rewrites the sources' Expression and Name, then asks ScreenGeneratorHelper to refresh
 * screen ids. SynchronizeAll walks every group and re-synchronizes each source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Services;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.LanguageTable
{
    internal sealed class LanguageTableBindingImp : IBindingImp
    {
        /// <summary>
        /// 언어 테이블 바인딩 인스턴스 관리 컬렉션
        /// </summary>
        public Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> LanguageTableSourceCollection;

        /// <summary>
        /// 언어 서비스
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="eventHandler"></param>
        public LanguageTableBindingImp(IServiceEventHandler eventHandler)
        {
            // The event handler is optional; with null, no events are wired and groups change only
            // through Create and Clear.
            eventHandler?.Subscribe<LanguageTextDeletedEvent>(x => DeleteSource(x.EventArgs));

            eventHandler?.Subscribe<LanguageTextAddedEvent>(x => UpdateSource(x.EventArgs));

            // Keys are compared by VariablePairCollectionComparer, so lookups with freshly built
            // key objects rely on that comparer's equality.
            LanguageTableSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());

            // Resolved once here and then used by DeleteSource, UpdateSource and Create without
            // any null check.
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        /// <summary>
        /// 삭제된 Language Text Id에 해당하는 바인딩 소스 삭제
        /// </summary>
        /// <param name="ids"></param>
        private void DeleteSource(IEnumerable<long> ids)
        {
            foreach (var id in ids)
            {
                // Convert.ToInt32 throws OverflowException for an id outside the int range, which
                // ends the loop for the remaining ids.
                var key = new BindingSourceKeyValuePair
                {
                    Id = Convert.ToInt32(id),
                };

                if (LanguageTableSourceCollection != null && LanguageTableSourceCollection.ContainsKey(key))
                {
                    if (LanguageTableSourceCollection[key] != null)
                    {
                        var boundSources = LanguageTableSourceCollection[key];

                        // The group is removed before the key object is mutated below, because
                        // changing a key still stored in the dictionary would break lookups.
                        LanguageTableSourceCollection.Remove(key);

                        // For example, deleting text 42 turns key {Id = 42} into {Id = -1, Name =
                        // "42"}, the same form Create uses for a text it cannot find.
                        key.Name = id.ToString(CultureInfo.InvariantCulture);
                        key.Id = -1;

                        foreach (var item in boundSources)
                        {
                            if (item.SourceValue != null)
                            {
                                var value = item.SourceValue.ToDictionary();

                                // Each source takes the saved form Expression = -1, Name = "42",
                                // which GetSaveDictionary also writes and for which Data falls
                                // back to Name.
                                value["Expression"] = -1;
                                value["Name"] = id.ToString(CultureInfo.InvariantCulture);

                                item.SetSourceValue(value);
                            }
                        }

                        // Indexer assignment replaces any group already stored under an equal
                        // unresolved key instead of merging with it.
                        LanguageTableSourceCollection[key] = boundSources;

                        Debug.WriteLine(string.Format("이미 존재하는 {0} : {1} 바인딩 갯수 : {2}", key.Id, key.Name, LanguageTableSourceCollection[key].Count));
                        
                        // Runs once for each deleted id that had a group, passing -1 and the id as
                        // a string.
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromLanguageText(-1, Convert.ToString(id, CultureInfo.InvariantCulture), _targetService.BindingService, LanguageTableSourceCollection);
                    }
                }
            }
        }


        /// <summary>
        /// 추기된 Language Text 에 해당하는 바인딩 소스 업데이트
        /// </summary>
        /// <param name="eventArgs"></param>
        private void UpdateSource(IEnumerable<object> eventArgs)
        {
            foreach (var arg in eventArgs)
            {
                // Arguments that are not ILanguageText become null here and are skipped by the
                // check below.
                var languageText = arg as ILanguageText;

                if (LanguageTableSourceCollection != null && languageText is not null)
                {
                    // Looks up the group parked by DeleteSource or Create under {Id = -1, Name =
                    // text id}.
                    var key = new BindingSourceKeyValuePair
                    {
                        Id = -1,
                        Name = (languageText is not null) ? languageText.Id.ToString(CultureInfo.InvariantCulture) : null
                    };

                    if (LanguageTableSourceCollection.ContainsKey(key))
                    {
                        if (LanguageTableSourceCollection[key] != null)
                        {
                            var boundSources = LanguageTableSourceCollection[key];

                            foreach (var item in boundSources)
                            {
                                if (item.SourceValue != null)
                                {
                                    var value = item.SourceValue.ToDictionary();

                                    // For example, when text 42 is added, each source gets
                                    // Expression = 42 while keeping Name = "42", so it now
                                    // resolves through Expression.
                                    value["Expression"] = languageText.Id;

                                    item.SetSourceValue(value);
                                }
                            }

                            // Only the old key is removed; the same WeakCollection is reused under
                            // the resolved key.
                            LanguageTableSourceCollection.Remove(key);

                            var newKey = new BindingSourceKeyValuePair() { Id = languageText.Id };

                            // An existing {Id = 42} group is replaced, not merged, by the moved
                            // sources.
                            if (LanguageTableSourceCollection.ContainsKey(newKey))
                            {
                                LanguageTableSourceCollection[newKey] = boundSources;
                            }
                            else
                            {
                                LanguageTableSourceCollection.Add(newKey, boundSources);
                            }
                        }
                    }

                    // Called for every added text, including texts that had no parked group.
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromLanguageText(languageText.Id, null, _targetService.BindingService, LanguageTableSourceCollection);
                }
            }
        }

        /// <summary>
        /// 바인딩 소스 컬렉션 초기화
        /// </summary>
        public void Clear()
        {
            // After this, earlier sources are no longer re-keyed or synchronized until Create
            // registers them again.
            LanguageTableSourceCollection.Clear();
        }


        /// <summary>
        /// Language Table 바인딩 인스턴스 생성
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IBinding Create(IDictionary<string, dynamic> data)
        {
            /// Language Table Binding 은 바인당 소스의 KEY 가 Language Text 가 되며,
            /// 동일 언어 대분류/소분류의 n개의 바인딩 소스에 의해 값이 치환되므로,
            /// 별도의 바인딩 소스 컬렉션을 관리 함.
            if (LanguageTableSourceCollection == null)
            {
                LanguageTableSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());
            }

            var binding = new LanguageTableBinding(data);

            // Only a dictionary-shaped Source is registered; with any other Source the binding is
            // still returned but not tracked.
            if (data["Source"] is IDictionary<string, dynamic> sourceValue)
            {
                // A non-numeric Expression parses to 0 and is then looked up as text id 0.
                int.TryParse(sourceValue["Expression"].ToString(), out int id);
                var name = sourceValue["Name"].ToString();

                var key = new BindingSourceKeyValuePair();
                ILanguageText languageText;

                // -1 is the saved form, where the real text id is stored in Name.
                if (id == -1)
                {
                    int.TryParse(name, out int nameId);
                    languageText = _targetService.LanguageService.GetLanguageText(nameId);
                }
                else
                {
                    languageText = _targetService.LanguageService.GetLanguageText(id);
                }

                if (languageText is null)
                {
                    // For an unknown text the key uses the raw Name string, for example {Id = -1,
                    // Name = "42"}, so UpdateSource can find it when text 42 is added.
                    key.Id = -1;
                    key.Name = name;
                }
                else
                {
                    // For a found text the key holds only its id, which is what DeleteSource looks
                    // up.
                    key.Id = languageText.Id;
                }

                if (LanguageTableSourceCollection.ContainsKey(key))
                {
                    // Sources bound to the same text share one WeakCollection.
                    LanguageTableSourceCollection[key].Add(binding?.Source);
                }
                else
                {
                    LanguageTableSourceCollection.Add(key, new WeakCollection<IBindingSource>() { binding?.Source });
                }
            }

            return binding;
        }

        /// <summary>
        /// Language Table 바인딩 소스 생성
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IBindingSource CreateBindingSource(IDictionary<string, dynamic> data)
        {
            return new LanguageTableBindingSource(data);
        }

        /// <summary>
        /// 소스 갱신 요청
        /// </summary>
        public void SynchronizeAll()
        {
            if (LanguageTableSourceCollection != null && LanguageTableSourceCollection.Count > 0)
            {
                foreach (var oSource in LanguageTableSourceCollection)
                {
                    foreach (var info in oSource.Value)
                    {
                        // Each source re-resolves its language text and refreshes the undefined
                        // warning on its target.
                        info.Synchronize();
                    }
                }
            }
        }
    }
}
