/*
 * Represents a binding whose source is a TargetBindingSource built from the "Source" entry of a
 * deserialized dictionary, with mode and fallback value read from the same dictionary. The
 * dictionary is kept so that Clone can rebuild an equivalent binding, copy base properties onto it
 * and synchronize it. Data exposes the fallback value's raw data and accepts only int assignments,
 * raising PropertyChanged when the stored value changes. Synchronize lets the source resolve
 * itself first, then runs the base-class validation and type-mismatch checks against the target
 * property.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Target
{
    /// <summary>
    /// 런타임 사용자 정의 속성 바인딩(타겟 속성) 표현 클래스
    /// </summary>
    [System.Serializable]
    internal sealed class TargetBinding : Models.Binding.Binding, IBinding
    {
        /// <summary>
        /// Target 바인딩 타입 스트링 반환
        /// </summary>
        public override string Type { get; } = "Target";
        
        /// <summary>
        /// IPropertyValue 컨테이너 소속 속성 반환
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>(); public IEnumerable<IProperty> Children { get; } = children;

        /// <summary>
        /// 바인딩 표현식 원본 데이터
        /// </summary>
        private IDictionary<string, dynamic> dataSource;
        
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="data"></param>
        public TargetBinding(IDictionary<string, dynamic> data)       // source TargetBindingSource의 속성데이터
        {
            // Kept by reference; Clone passes this same dictionary to the new instance, so both
            // bindings share it.
            dataSource = data;

            // 타겟 바인딩 Source
            data.TryGetValue("Source", out IDictionary<string, dynamic> sourceValue);
            Source = new TargetBindingSource(sourceValue);

            // 바인딩 방향성
            if (data.TryGetValue("Mode", out dynamic mode))
            {
                // Only a Mode whose text equals "OneWay" gives OneWay; any other text gives
                // TwoWay, and a missing Mode leaves the inherited value.
                Mode = BindingMode.OneWay.ToString().Equals(mode.ToString()) ? BindingMode.OneWay : BindingMode.TwoWay;
            }

            // Fallback 값
            data.TryGetValue("FallbackValue", out IPropertyValue fallbackValue);
            FallbackValue = fallbackValue; 
        }
        
        /// <summary>
        /// INotifyPropertyChanged 구현
        /// </summary>
        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Target 에 바인딩 될 객체 반환
        /// </summary>
        public string ElementName => Source.ElementName;

        /// <summary>
        /// Target 바인딩 Fallback 값 반환 속성
        /// </summary>
        public dynamic Data
        {
            // Yields null when there is no fallback or when the fallback is not an
            // IValueContainer.
            get => DematerializeFallbackData();
            set
            {
                // Assignments of any non-int value are ignored without notice.
                if( value is int )
                {
                    var newValue = new IntValue(value);
                    var oldValue = FallbackValue;

                    // With no previous fallback, the comparison yields null, which is not true, so
                    // the first int is always stored; a repeat value raises nothing only as far as
                    // IntValue.Equals treats the two as equal.
                    if( oldValue?.Equals(newValue) != true )
                    {
                        FallbackValue = newValue;
                        // The old value is passed so listeners get
                        // PropertyChangedWithValueEventArgs; on the first assignment it is null
                        // and they get plain PropertyChangedEventArgs.
                        OnPropertyChanged("Value", oldValue, newValue);
                    }
                }
            }
        }
        

        /// <summary>
        /// PropertyChanged 이벤트
        /// </summary>
        /// <param name="name"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private void OnPropertyChanged(string name, dynamic oldValue = null, dynamic newValue = null)
        {
            if( PropertyChanged != null )
            {
                if( oldValue is not null )
                {
                    PropertyChanged(this, new PropertyChangedWithValueEventArgs(name, oldValue, newValue, false));
                }
                else
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// Target 바인딩 Fallback 값 반환 Getter
        /// </summary>
        private dynamic DematerializeFallbackData() => (FallbackValue as IValueContainer)?.Data ?? null;

        /// <summary>
        /// IPropertyValue 복제
        /// </summary>
        /// <returns></returns>
        public IPropertyValue Clone()
        {
            // 원본 데이터 복제를 위해 데이터 소스 활용
            IBinding newBinding = new TargetBinding(dataSource);
            
            // Properties are copied before Synchronize, so the clone is synchronized with its
            // copied state rather than constructor defaults.
            CloneProperties(ref newBinding);
            
            newBinding.Synchronize();

            return newBinding;
        }

        /// <summary>
        /// 타겟 바인딩 객체 동기화
        /// </summary>
        public override void Synchronize()
        {
            // Without a target there is nothing to validate, and the source is not synchronized
            // either.
            if (TargetProperty is null)
            {
                return;
            }

            var source = Source as ITargetBindingSource;
            // The source synchronizes first so that SourceObject and SourceProperty are current
            // before they are checked below.
            Source?.Synchronize();
            
            if (source is not null && source.SourceObject != null && source.SourceProperty != null)
            {
                // When this text-box check returns true, all type validation is skipped.
                if(OnValidateTextBoxTextProperty())
                {
                    return;
                }

                // The mismatch path runs only when the bindable-property check returns false.
                if(!ValidatePropertyBindableProperty(TargetProperty, source.SourceProperty, Mode, ""))
                {
                    var sourcePropertyType = BindingMapper.GetPropertyType(source.SourceProperty, TargetService);
                    var targetPropertyType = BindingMapper.GetPropertyType(TargetProperty, TargetService);

                    // If hasNotConvert comes back true, ValidatePropertyMismatch is skipped;
                    // otherwise a returned converter type replaces the source type, so the check
                    // compares the converted type with the target's.
                    var mismatchConvertType = CheckConverterMismatch(sourcePropertyType, targetPropertyType, out var hasNotConvert);
                    
                    if(!hasNotConvert)
                    {
                        if (mismatchConvertType != null)
                        {
                            sourcePropertyType = mismatchConvertType;
                        }
                        
                        ValidatePropertyMismatch(sourcePropertyType, targetPropertyType);
                    }
                }
            }
        }
    }
}
