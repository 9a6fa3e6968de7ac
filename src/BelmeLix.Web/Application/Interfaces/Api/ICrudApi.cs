namespace BelmeLix.Application.Interfaces.Api;

/// <summary>List, read, create, update and delete of one kind of item, as the admin settings editors use it.</summary>
public interface ICrudApi<TModel, TKey>
{
    Task<List<TModel>> GetAllAsync();
    Task<TModel> GetByIdAsync(TKey id);
    Task<TResult> CreateAsync<TInput, TResult>(TInput model) where TInput : TModel where TResult : TModel;
    Task UpdateAsync(TModel model);
    Task DeleteAsync(TKey id);
}
