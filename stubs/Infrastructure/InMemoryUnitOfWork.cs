// Stand-in for the host's Entity Framework unit of work: a transaction snapshots the in-memory
// store, and a rollback restores it.
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Microsoft.EntityFrameworkCore.Storage;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

public class InMemoryUnitOfWork(InMemoryStore store) : IUnitOfWork
{
    private InMemoryTransaction? current;

    public Task<IDbContextTransaction> BeginTransactionAsync()
    {
        current = new InMemoryTransaction(this, store, store.Snapshot());
        return Task.FromResult<IDbContextTransaction>(current);
    }

    public Task CommitTransactionAsync(IDbContextTransaction transaction) => transaction.CommitAsync();

    /// <summary>
    /// Repositories write at once, so there is nothing left to save.
    /// </summary>
    public Task SaveChangesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// Restores the store as it was when the open transaction began; without one, does nothing.
    /// </summary>
    public void RollbackTransaction() => current?.Rollback();

    private sealed class InMemoryTransaction(InMemoryUnitOfWork unitOfWork, InMemoryStore store, InMemoryStore snapshot) : IDbContextTransaction
    {
        public Guid TransactionId { get; } = Guid.NewGuid();

        public void Commit() => unitOfWork.current = null;

        public Task CommitAsync(CancellationToken cancellationToken = default)
        {
            Commit();
            return Task.CompletedTask;
        }

        public void Rollback()
        {
            if (unitOfWork.current == this)
            {
                store.Restore(snapshot);
                unitOfWork.current = null;
            }
        }

        public Task RollbackAsync(CancellationToken cancellationToken = default)
        {
            Rollback();
            return Task.CompletedTask;
        }

        /// <summary>
        /// A transaction disposed before its commit is rolled back.
        /// </summary>
        public void Dispose() => Rollback();

        public ValueTask DisposeAsync()
        {
            Rollback();
            return ValueTask.CompletedTask;
        }
    }
}
