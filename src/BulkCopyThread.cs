// Placeholder so the program builds; the merge issue replaces it with the real bulk-copy thread.
public class BulkCopyThread { public BulkCopyThreadInfo info; public void Action() { } public void Cancel() { } }
