using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using SecurityService.Configuration;

#nullable disable

namespace SecurityService.Configuration.SqlLite.Migrations
{
    [DbContext(typeof(InboxContext))]
    partial class InboxContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// EF diffs this model against the current InboxContext model when a migration is added.
        /// Hand edits here can make the next migration omit or repeat schema changes.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.4");

            // The entity name is the full CLR type name. Renaming or moving InboxItem changes this
            // string, and the next migration will see a different entity.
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
