/*
 * Port with a single asynchronous operation that seeds referential data.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

public interface IDataSeeder
{
    Task SeedReferentialDataAsync();
}
