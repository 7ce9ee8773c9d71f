using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.LanguageTable
{
    /// <summary>
    /// 언어 테이블 바인딩 소스 표현 클래스
    /// </summary>
    internal sealed class LanguageTableBindingSource : BindingSource, IBindingSource
    {
        /// <summary>
        /// Source 원본 데이터
        /// </summary>
        private readonly IDictionary<string, dynamic> _sourceData;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="data"></param>
        public LanguageTableBindingSource(IDictionary<string, dynamic> data) // source Language Definition
        {
            // The original dictionary is kept so Clone can rebuild from the same input.
            _sourceData = data ?? new Dictionary<string, dynamic>();

            // Older data may lack Name; the text number is then copied from Expression so the
            // lookups that read Name still work.
            if (data != null && data.ContainsKey("Expression") && data.ContainsKey("Name") == false)
            {
                data.Add("Name", data["Expression"]);
            }

            SetSourceValue(data ?? new Dictionary<string, dynamic>(), false);
        }
        
        /// <summary>
        /// Source 원본 객체 반환
        /// </summary>
        public ILanguageText SourceObject { get; private set; }

        /// <summary>
        /// Source 속성값을 반환
        /// - 원본 객체가 없으면 -1 반환(존재하지 않는)
        /// </summary>
        public object Data
        {
            get
            {
                if( SourceValue != null && SourceValue.Count > 0 )
                {
                    // Throws if "Expression" or "Name" is missing or not numeric, since
                    // Convert.ToInt32 is used without a guard.
                    var expression = System.Convert.ToInt32(SourceValue["Expression"], CultureInfo.InvariantCulture);
                    // In the saved form, e.g. Expression -1 and Name "42", the text id is 42.
                    if( expression == -1 )
                    {
                        return System.Convert.ToInt32(SourceValue["Name"], CultureInfo.InvariantCulture);
                    }
                    return expression;
                }

                // -1 is returned when there is no source value.
                return -1;      // Invalid Language Text Id
            }
        }

        /// <summary>
        /// Target 에 바인딩 될 객체 반환
        /// </summary>
        public string ElementName
        {
            get
            {
                if( SourceValue != null && SourceValue.Count > 0 )
                {
                    var languageId = System.Convert.ToInt32(SourceValue["Expression"], CultureInfo.InvariantCulture);
                    // Name holds the text number to show when the text is undefined.
                    var invalidLanguageTextId = System.Convert.ToInt32(SourceValue["Name"], CultureInfo.InvariantCulture);

                    if (SourceObject is not null && SourceObject.Texts != null)
                    {
                        // Shows the default region's text; when no entry matches, text is null and
                        // the result is just "id:".
                        var text = SourceObject.Texts.FirstOrDefault(x => x.TextId == languageId && x.RegionId == TargetService.LanguageService.GetDefaultRegionId())?.Text;
                        
                        // see. LanguageTableBindingImp 참고
                        if (languageId == -1)
                        {
                            return string.Format("{0}:{1}", invalidLanguageTextId, text);
                        }

                        return string.Format("{0}:{1}", languageId, text);
                    }
                    
                    // Language
                    if( SourceObject?.Texts == null )
                    {
                        (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
                    }

                    // E.g. Name 42 with no text gives "[undefined]42"; Name -1 gives the plain
                    // "[undefined]".
                    if( -1 != invalidLanguageTextId)
                    {
                        return string.Format("{0}{1}", "[undefined]", invalidLanguageTextId);
                    }
                }

                return "[undefined]";
            }
        }

        /// <summary>
        /// Source 데이터 타입
        /// </summary>
        public string SourcePropertyType => "String";

        /// <summary>
        /// 현재 Source 역직렬화 정보를 이용, 바인딩 소스 복제
        /// </summary>
        /// <returns></returns>
        public IBindingSource Clone()
        {
            return new LanguageTableBindingSource(_sourceData);
        }

        /// <summary>
        /// 데이타 컨테이너 직렬화 메소드
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, dynamic> GetSaveDictionary()
        {
            // Works on a copy so the save rewrite never changes the live source value.
            var copied = SourceValue.ToDictionary();

            // A live id is always saved as Expression -1 with the number in Name, so the stored
            // form is kept whether or not the text resolves now.
            if (copied.ContainsKey("Expression") && int.TryParse(copied["Expression"].ToString(), out var id) && id != -1)
            {
                var languageText = BindingSource.TargetService?.LanguageService?.GetLanguageText(id);

                if (languageText is not null)
                {
                    // Name takes the resolved text id; otherwise it takes the current Expression id.
                    copied["Name"] = languageText.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    copied["Name"] = id.ToString(CultureInfo.InvariantCulture);
                }

                copied["Expression"] = -1;
            }

            return copied;
        }

        /// <summary>
        /// 소스 객체 반환
        /// - 언어 테이블 바인딩은 항상 기본값 반환
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <returns></returns>
        public override TSource GetSourceClass<TSource>()
        {
            return default;
        }

        /// <summary>
        /// 소스/소스 바인딩 갱신
        /// - ILanguageText의 경우 정의 유무 확인 후 
        /// ErrorWarning UndefinedError만 추가되고 바인딩입력창에서 붉은 표시로 기입합니다.
        /// </summary>
        public void Synchronize()
        {
            SynchronizeSourceObject();

            // The source object is resolved before this check, so it is refreshed even with no
            // target.
            if (TargetProperty is null)
            {
                return;
            }

            var errorLevel = ErrorLevels.None;

            if (SourceObject == null)
            {
                errorLevel = ErrorLevels.Warning;
            }
            
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(errorLevel, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
        }

        /// <summary>
        /// Language Id 에 해당하는 객체를 동기화
        /// </summary>
        private void SynchronizeSourceObject()
        {
            ILanguageText sourceObject = null;

            if (SourceValue == null || SourceValue.Count == 0)
            {
                SourceObject = sourceObject;
                return;
            }

            // A missing "Expression" key throws; an unparsable value gives id 0.
            int.TryParse(SourceValue["Expression"].ToString(), out var id);

            // HMI 프로젝트에 저장되는 메타정보에는 Expression = -1
            if (id == -1)
            {
                // HMI 프로젝트에 저장되는 메타정보 해석
                int.TryParse(SourceValue["Name"].ToString(), out id);

                // 프로젝트 메타정보 -> 텍스트 id -> SourceObject
                sourceObject = BindingSource.TargetService?.LanguageService?.GetLanguageText(id);

                if( sourceObject is not null )
                {
                    var sourceValue = SourceValue.ToDictionary();
                    sourceValue["Expression"] = id;
                    
                    // When resolved, the real id is written back to Expression so later reads skip
                    // the -1 path.
                    SetSourceValue(sourceValue);
                }
            }
            else
            {
                sourceObject = BindingSource.TargetService?.LanguageService?.GetLanguageText(id);
            }

            SourceObject = sourceObject;
        }
    }
}
