/*
 * Declares four single-method view lifecycle callbacks; only the add callback receives the
 * ViewLoadEvent.
 */
namespace Quavibex {
	public interface IViewWillRemoveHandler {
		void OnViewWillRemove ( );
	}

	public interface IViewWillChangeHandler {
		void OnViewWillChange ( );
	}

	public interface IViewDidChangeHandler {
		void OnViewDidChange ( );
	}

	public interface IViewDidAddHandler {
		void OnViewDidAdd ( ViewLoadEvent viewLoadEvent );
	}
}
