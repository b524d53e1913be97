using System;

internal sealed class EmptyHolder {
    public EmptyHolder() {
    }

    public static T ToType<T>(object value) {
        if (value == null || value == DBNull.Value) {
            return default(T);
        }
        return (T)Convert.ChangeType(value, typeof(T));
    }
}
