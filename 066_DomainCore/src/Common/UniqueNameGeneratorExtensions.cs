using Bellero.Shared;

namespace Domain.Core.Common
{
    public static class UniqueNameGeneratorExtensions
    {
        /// <summary>
        /// A free name for a new object named <paramref name="name"/> (<paramref name="prefix"/> when it has none): the
        /// name itself when it is free, else (and always with <see cref="AddOperationOption.AlwaysAddIndex"/>) the next
        /// free name after it.
        /// </summary>
        public static string GetNextName(this UniqueNameGenerator nameGenerator, string name, string prefix, AddOperationOption option)
        {
            var baseName = string.IsNullOrEmpty(name) ? prefix : name;
            return option != AddOperationOption.AlwaysAddIndex && !nameGenerator.UsedNames.Contains(baseName)
                ? baseName
                : nameGenerator.GetNextNameFromName(baseName);
        }
    }
}
