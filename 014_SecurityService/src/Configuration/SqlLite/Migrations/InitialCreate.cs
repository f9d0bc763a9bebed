#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using SecurityService.Configuration;

#nullable enable

namespace SecurityService.Configuration.SqlLite.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(InboxContext))]
    [Migration("20250915143009_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is non-nullable, so an insert must supply a timestamp, consumed flag,
            // proto version and a non-null payload. In SQLite, bools and longs are both stored as
            // INTEGER.
            migrationBuilder.CreateTable(
                name: "Inbox",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Timestamp = table.Column<long>(type: "INTEGER", nullable: false),
                    Consumed = table.Column<bool>(type: "INTEGER", nullable: false),
                    ProtoVersion = table.Column<int>(type: "INTEGER", nullable: false),
                    Payload = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    // The key covers Id alone. Nothing here stops two rows from holding the same
                    // timestamp or payload.
                    table.PrimaryKey("PK_PLACEHOLDER", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the whole table, so every queued row is lost, consumed or not.
            migrationBuilder.DropTable(
                name: "Inbox");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.4");

            // This model must match the snapshot's model. EF compares them to decide whether a new
            // migration is needed.
            modelBuilder.Entity("SecurityService.Configuration.InboxItem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Consumed")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Timestamp")
                        .HasColumnType("INTEGER");

                    // IsRequired is what makes the Payload column NOT NULL. The value-type columns
                    // are non-nullable anyway.
                    b.Property<byte[]>("Payload")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<int>("ProtoVersion")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Inbox");
                });
#pragma warning restore 612, 618
        }
    }
}
