/*
 * Transaction port over Entity Framework Core: commit takes back the transaction that begin
 * returned, while rollback is synchronous and takes no argument.
 */
using Microsoft.EntityFrameworkCore.Storage;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

public interface IUnitOfWork
{
    Task<IDbContextTransaction> BeginTransactionAsync();
    Task CommitTransactionAsync(IDbContextTransaction transaction);
    Task SaveChangesAsync(CancellationToken cancellationToken = default);
    void RollbackTransaction();
}
