/*
 * Checks the start-up database and the localized strings. After raising Launching it checks the
 * seeded accounts and the category counts, the parent link of each sub-category, and one default
 * each for income and expense. It also checks that every public static string property of I18N has
 * a non-empty value.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Resources.Localization;
using Stubs;
using Xunit;

namespace MiniJi.Tests
{
    /// <summary>The start (the database created and seeded at launch) and the I18N strings.</summary>
    public class StartTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public StartTests(AppHost host)
        {
            _host = host;
        }

        [Fact]
        public void LaunchingCreatesAndSeedsTheDatabaseOnce()
        {
            // The file already exists before this test raises Launching again.
            Assert.True(File.Exists(Path.Combine(_host.Folder, "MiniJi.sdf")));
            PhoneHost.RaiseLaunching();
            using (var db = new DBContext())
            {
                var accounts = db.AccountModels.ToList();
                var categories = db.CategoryModels.ToList();
                Assert.Equal(2, accounts.Count);
                Assert.Single(accounts, a => a.IsDefault);
                // 65 categories = 13 top-level income and expense categories, 1 transfer and 51
                // sub-categories.
                Assert.Equal(65, categories.Count);
                Assert.Equal(13, categories.Count(c => c.Classification == 1 && c.Type != 3));
                Assert.Single(categories, c => c.Type == 3);
                Assert.Equal(51, categories.Count(c => c.Classification == 2));
                // Every sub-category's parent is a top-level category of the same type.
                Assert.All(categories.Where(c => c.Classification == 2), c => Assert.Contains(categories, p => p.Id == c.ParentCategoryID && p.Classification == 1 && p.Type == c.Type));
                Assert.Equal(new[] { 1, 2 }, categories.Where(c => c.IsDefault).Select(c => c.Type).OrderBy(t => t));
            }
        }

        [Fact]
        public void EveryStringOfI18NIsInTheResources()
        {
            // A null or empty string fails with the property's name as the message.
            foreach (PropertyInfo p in typeof(I18N).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
                Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name);
        }
    }
}
