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
            // Every column but ViewData is non-nullable, so an insert must supply a timestamp, read
            // flag and message type. In SQLite, bools, enums and longs are all stored as INTEGER.
            migrationBuilder.CreateTable(
                name: "Messages",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TimestampUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    HasRead = table.Column<bool>(type: "INTEGER", nullable: false),
                    ViewId = table.Column<int>(type: "INTEGER", nullable: false),
                    ViewData = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // The key covers Id alone. Nothing here stops two rows from holding the same
                    // timestamp or view data.
                    table.PrimaryKey("PK_Messages", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the whole table, so every message is lost, read or not.
            migrationBuilder.DropTable(
                name: "Messages");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.4");

            // This model must match the snapshot's model. EF compares them to decide whether a new
            // migration is needed.
            modelBuilder.Entity("SecurityService.Configuration.SqlLite.InboxEntry", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("HasRead")
                        .HasColumnType("INTEGER");

                    b.Property<long>("TimestampUtc")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("ViewData")
                        .HasColumnType("BLOB");

                    b.Property<int>("ViewId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Messages");
                });
#pragma warning restore 612, 618
        }
    }
}
