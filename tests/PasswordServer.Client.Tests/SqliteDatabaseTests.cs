/*
 * Tests the SqliteDatabase wrapper on its own temporary file, using nested models with one-to-many
 * and one-to-one cascades and a many-to-many pair that list each other. xUnit creates a class
 * instance for each test, so InitializeAsync gives each test a fresh database. DisposeAsync closes
 * the connection before it deletes the file. A provider creates the tables and leaves out the
 * Unknown model, which gives one test a write that must fail.
 */
using Prisavo.Client.SQLite;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace PasswordServer.Client.Tests;

/// <summary>
/// 004's SqliteDatabase on a temporary file, with the relation attributes as the app's models use them.
/// </summary>
public class SqliteDatabaseTests : IAsyncLifetime
{
    /// <summary>
    /// Parent's children are the Child rows whose ParentId holds its Id, and its Detail is a Detail
    /// row that also carries a ParentId.
    /// </summary>
    [Table("Parents")]
    public class Parent : DataModelBase
    {
        public string Name { get; set; } = string.Empty;

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Child> Children { get; set; } = new();

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Detail? Detail { get; set; }
    }

    /// <summary>
    /// A child's details are the Detail rows whose ChildId points to it; Note is its single
    /// one-to-one row.
    /// </summary>
    [Table("Children")]
    public class Child : DataModelBase
    {
        [ForeignKey(typeof(Parent))]
        public Guid ParentId { get; set; }
        public string Name { get; set; } = string.Empty;

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Detail> Details { get; set; } = new();

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Note? Note { get; set; }
    }

    [Table("Notes")]
    public class Note : DataModelBase
    {
        [ForeignKey(typeof(Child))]
        public Guid? ChildId { get; set; }
        public string Text { get; set; } = string.Empty;
    }

    [Table("Authors")]
    public class Author : DataModelBase
    {
        /// <summary>
        /// Author and Book point at each other with no foreign key column in either, which forms
        /// the cycle that RecordsThatListEachOtherAreSavedOnce saves.
        /// </summary>
        [ManyToMany]
        public List<Book> Books { get; set; } = new();
    }

    [Table("Books")]
    public class Book : DataModelBase
    {
        [ManyToMany]
        public List<Author> Authors { get; set; } = new();
    }

    /// <summary>A model whose table the database does not have.</summary>
    public class Unknown : DataModelBase;

    [Table("Details")]
    public class Detail : DataModelBase
    {
        /// <summary>
        /// Both keys are nullable, because a Detail hangs under either a Parent or a Child.
        /// </summary>
        [ForeignKey(typeof(Parent))]
        public Guid? ParentId { get; set; }
        [ForeignKey(typeof(Child))]
        public Guid? ChildId { get; set; }
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// Points the database at the temporary file and creates every table except Unknown's; the
    /// failed-write assertion relies on that missing table.
    /// </summary>
    private class Provider(string file) : SqliteDatabaseProvider
    {
        public override string DbFile => file;

        public override void CreateTables(SQLiteConnection connection)
        {
            connection.CreateTable<Parent>();
            connection.CreateTable<Child>();
            connection.CreateTable<Detail>();
            connection.CreateTable<Note>();
            connection.CreateTable<Author>();
            connection.CreateTable<Book>();
        }
    }

    /// <summary>
    /// A new GUID for each instance keeps tests that run in parallel on separate files.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"db-{Guid.NewGuid():N}.db");
    private SqliteDatabase _database = null!;

    public ValueTask InitializeAsync()
    {
        _database = new SqliteDatabase(new Provider(_file));
        return ValueTask.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        // The connection is closed first, because a file that is still open may not be deletable.
        await _database.CloseConnectionAsync();
        File.Delete(_file);
    }

    /// <summary>
    /// Builds one parent with children a and b. Child a holds details a1 and a2, and the parent
    /// owns one more, so the tree has 3 details in all.
    /// </summary>
    private static Parent NewTree() => new()
    {
        Name = "root",
        Children =
        [
            new Child { Name = "a", Details = [new Detail { Text = "a1" }, new Detail { Text = "a2" }] },
            new Child { Name = "b" }
        ],
        Detail = new Detail { Text = "own" }
    };

    [Fact]
    public async Task SavedTreeIsReadBackUpdatedAndDeletedWithItsCascade()
    {
        var parent = await _database.InsertAsync(NewTree());
        // Inserting assigns the Id, so a non-empty GUID shows that the row was keyed.
        Assert.NotEqual(Guid.Empty, parent.Id);

        var read = await _database.ReadWithChildrenAsync<Parent>(parent.Id);
        Assert.NotNull(read);
        Assert.Equal("root", read.Name);
        Assert.Equal(["a", "b"], read.Children.Select(c => c.Name).Order());
        Assert.Equal(["a1", "a2"], read.Children.Single(c => c.Name == "a").Details.Select(d => d.Text).Order());
        Assert.Equal("own", read.Detail?.Text);

        read.Name = "renamed";
        Assert.True(await _database.UpdateAsync(read));
        Assert.Equal("renamed", (await _database.ReadWithChildrenAsync<Parent>(parent.Id))?.Name);

        // Deleting the parent cascades: no Child row and no Detail row is left.
        await _database.DeleteAsync(read);
        Assert.Null(await _database.ReadWithChildrenAsync<Parent>(parent.Id));
        Assert.Empty(await _database.ReadAsync<Child>());
        Assert.Empty(await _database.ReadAsync<Detail>());
    }

    [Fact]
    public async Task FilteredReadWalksEachRelationToItsOwnRows()
    {
        // Two trees are saved: the first has 3 details and the second has none.
        await _database.SaveAllAsync([NewTree(), new Parent { Name = "other", Children = [new Child { Name = "c" }] }]);

        var parents = (await _database.ReadAllWithChildrenAsync<Parent>(p => p.Name == "other")).ToList();

        var other = Assert.Single(parents);
        // The filter matches only "other", whose relations load just its own child and no detail,
        // while the first tree's 3 details are still stored.
        Assert.Equal("c", Assert.Single(other.Children).Name);
        Assert.Null(other.Detail);
        Assert.Equal(3, (await _database.ReadAsync<Detail>()).Count());
    }

    [Fact]
    public async Task SaveInsertsWhatIsNotStoredSiblingsKeepTheirOwnOneToOneRowsAndAFailedWriteFails()
    {
        // "abc" gives children a, b and c, with notes "a!", "b!" and "c!".
        var parent = new Parent { Name = "new", Children = [.. "abc".Select(n => new Child { Name = $"{n}", Note = new Note { Text = $"{n}!" } })] };
        await _database.SaveAsync(parent);

        var read = await _database.ReadWithChildrenAsync<Parent>(parent.Id);
        Assert.Equal("new", read?.Name);
        // Each child reads back its own note, so siblings neither share nor swap their one-to-one
        // rows.
        Assert.All(read!.Children, child => Assert.Equal(child.Name + "!", child.Note?.Text));

        // Unknown has no table, so the insert throws SQLiteException instead of passing quietly.
        await Assert.ThrowsAsync<SQLiteException>(() => _database.InsertAsync(new Unknown()));
    }

    [Fact]
    public async Task RecordsThatListEachOtherAreSavedOnce()
    {
        var author = new Author();
        var book = new Book { Authors = [author] };
        author.Books.Add(book);

        // Only the author is passed; the book is reached through Books and saved too, which is
        // what gives it an Id.
        await _database.SaveAllAsync([author]);

        Assert.NotEqual(Guid.Empty, book.Id);
        // There is one author row, so the book's link back to the author did not insert it a
        // second time.
        Assert.Equal(author.Id, Assert.Single(await _database.ReadAsync<Author>()).Id);
    }
}
