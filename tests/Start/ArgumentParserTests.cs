namespace Bellero.Tests.Start
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Bellero.Main;
    using Xunit;

    public class ArgumentParserTests
    {
        [Fact]
        public void NoSplashHidesTheSplashAndAnyOtherArgumentIsTheProject()
        {
            var parser = Parse("first.proj", "nosplash", "second.proj");

            Assert.False(parser.ShowSplash);
            Assert.Equal("second.proj", parser.ProjectPath);
        }

        [Fact]
        public void WithoutArgumentsTheSplashShowsAndNoProjectOpens()
        {
            var parser = Parse(null);

            Assert.True(parser.ShowSplash);
            Assert.Null(parser.ProjectPath);
        }

        /// <summary>
        /// Mono has no WPF: naming the constructor in code would make the runtime read the sibling constructor that takes
        /// WPF's StartupEventArgs, so the string[] constructor is picked by reflection, skipping the one it cannot read.
        /// </summary>
        private static ArgumentParser Parse(params string[] args)
        {
            var constructor = typeof(ArgumentParser).GetConstructors(BindingFlags.Public | BindingFlags.Instance).Single(c =>
            {
                try
                {
                    return c.GetParameters().Single().ParameterType == typeof(string[]);
                }
                catch (System.IO.FileNotFoundException)
                {
                    return false;
                }
            });
            return (ArgumentParser)constructor.Invoke(new object[] { args });
        }
    }
}
